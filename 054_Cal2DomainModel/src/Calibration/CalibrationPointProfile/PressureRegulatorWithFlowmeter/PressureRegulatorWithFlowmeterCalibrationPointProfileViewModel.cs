/*
 * Edits the calibration set-point lists of a pressure regulator with flowmeter profile: the
 * inherited inlet list, an outlet list (members ending in 2) and two flow lists (Flowmeter1,
 * Flowmeter2). Each list has range rows (AutoDividRangeInfos), and the GetPoints methods expand
 * those rows into a preview collection. Saving the range tool replaces the list's Points with
 * clones of that preview. The constructor prepares each list in a fixed order: range, range rows,
 * preview, then Points taken from the stored profile or the preview. InitCommand binds grid and
 * panel commands to these methods, and the inlet and outlet lists are clipped against their rated
 * pressures.
 */
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.VolFlow;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Cal2.DomainModel.Calibration.CalibrationPointProfile.PressureRegulatorWithFlowmeter
{
    /// <summary>
    /// View model for one regulator-with-flowmeter calibration profile. The base class holds the
    /// inlet list in PointProfile; this class adds three parallel, independent sets of state and
    /// commands for the outlet and the two flow channels.
    /// </summary>
    public class PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel : CalibrationPointProfileBaseViewModel
    {
        #region Property (除了几种调校点玩法以外)

        /// <summary>
        /// History entry picked in the outlet history panel; it only becomes the edited profile
        /// when SelectHistoryPointProfile2 copies the reference into PointProfile2.
        /// </summary>
        private CalibrationPointProfileBase _SelectedPointProfile2;
        /// <summary>
        /// Outlet-side collection of point profiles, stored through SetPropertyValue so that
        /// replacing the whole collection is reported under this property's name.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<CalibrationPointProfileBase> CalibrationPointProfiles2
        {
            get { return _CalibrationPointProfiles2; }
            set { SetPropertyValue(ref _CalibrationPointProfiles2, value, () => CalibrationPointProfiles2); }
        }

        public CalibrationPointProfileBase SelectedPointProfile2
        {
            get { return _SelectedPointProfile2; }
            set { SetPropertyValue(ref _SelectedPointProfile2, value, () => SelectedPointProfile2); }
        }

        /// <summary>
        /// Outlet profile being edited. After the new value is stored, GetPoints2 rebuilds
        /// AutoDividPoints2 from that profile's range rows, so the preview always follows the
        /// active profile. A null value would make GetPoints2 throw.
        /// </summary>
        public virtual CalibrationPointProfileBase PointProfile2
        {
            get { return _PointProfile2; }
            set
            {
                SetPropertyValue(ref _PointProfile2, value, () => PointProfile2);
                GetPoints2();
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<CalibrationPointProfileBase> _CalibrationPointProfiles2 = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointProfileBase>();

        /// <summary>
        /// Starts as an empty profile so the constructor steps (GetRange2,
        /// InitAutoDividRangeTools2, GetPoints2) can write into it without a null check.
        /// </summary>
        private CalibrationPointProfileBase _PointProfile2 = new CalibrationPointProfileBase();

        /// <summary>
        /// Outlet preview: points produced by the range rows but not yet copied into
        /// PointProfile2.Points. GetPoints2 may replace the instance, so bindings must go through
        /// this property and not the field.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> AutoDividPoints2
        {
            get { return _AutoDividPoints2; }
            set { SetPropertyValue(ref _AutoDividPoints2, value, () => AutoDividPoints2); }
        }

        private System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> _AutoDividPoints2 = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();

        /// <summary>
        /// Each of the three outlet panel flags calls SetFlyOutState2 after storing its value, so
        /// IsFlyOutOpen2 stays true while any outlet panel is open.
        /// </summary>
        private bool _OpenHistoryPanel2;
        public bool OpenHistoryPanel2
        {
            get { return _OpenHistoryPanel2; }
            set
            {
                SetPropertyValue(ref _OpenHistoryPanel2, value, () => OpenHistoryPanel2);
                SetFlyOutState2();
            }
        }

        /// <summary>
        /// Outlet range-tool panel flag; SaveAutoDividRangeTools2 and CancelAutoDividRangeTools2
        /// set it back to false.
        /// </summary>
        private bool _OpenDividRangePanel2;
        public bool OpenDividRangePanel2
        {
            get { return _OpenDividRangePanel2; }
            set
            {
                SetPropertyValue(ref _OpenDividRangePanel2, value, () => OpenDividRangePanel2);
                SetFlyOutState2();
            }
        }

        /// <summary>
        /// Outlet common-point panel flag; it also takes part in the fly-out state computed by
        /// SetFlyOutState2.
        /// </summary>
        private bool _OpenCommonPointPanel2;
        public bool OpenCommonPointPanel2
        {
            get { return _OpenCommonPointPanel2; }
            set
            {
                SetPropertyValue(ref _OpenCommonPointPanel2, value, () => OpenCommonPointPanel2);
                SetFlyOutState2();
            }
        }

        /// <summary>
        /// Combined open state of the outlet fly-out, written by SetFlyOutState2 as the OR of the
        /// three outlet panel flags.
        /// </summary>
        private bool _IsFlyOutOpen2;
        public bool IsFlyOutOpen2
        {
            get { return _IsFlyOutOpen2; }
            set { SetPropertyValue(ref _IsFlyOutOpen2, value, () => IsFlyOutOpen2); }
        }

        /// <summary>
        /// Outlet flag for showing a common-point mark; this class only stores it.
        /// </summary>
        private bool _IsShowCommonPointMark2;

        public bool IsShowCommonPointMark2
        {
            get { return _IsShowCommonPointMark2; }
            set { SetPropertyValue(ref _IsShowCommonPointMark2, value, () => IsShowCommonPointMark2); }
        }

        /// <summary>
        /// Allows deleting a range row only when a row is selected and at least two rows exist, so
        /// the outlet list always keeps one row. DelAutoDividRange2 repeats the count check in case
        /// it is called directly.
        /// </summary>
        public virtual bool CanDelAutoDividRange2
        {
            get { return PointProfile2 != null
                && PointProfile2.SelectedInfo != null
                && PointProfile2.AutoDividRangeInfos.Count > 1
                ; }
        }

        /// <summary>
        /// Guards insert and delete on the outlet grid. It checks the single SelectedPoint, while
        /// DelPoint2 itself works through the SelectedPoints list.
        /// </summary>
        public virtual bool CanInsetOrDelPoint2
        {
            get { return PointProfile2 != null
                && PointProfile2.Points != null
                && PointProfile2.SelectedPoint != null
                ; }
        }

        /// <summary>
        /// Enables clearing only when the outlet list has at least one point.
        /// </summary>
        public virtual bool CanClearPoint2
        {
            get { return PointProfile2 != null
                && PointProfile2.Points != null
                && PointProfile2.Points.Count > 0
                ; }
        }

        /// <summary>
        /// History selection is possible only once an outlet history entry has been picked.
        /// </summary>
        public virtual bool CanOperateHistory2
        {
            get { return SelectedPointProfile2 != null; }
        }

        /// <summary>
        /// Set by ToSortCalibrationPoints2. SortPoints2 reorders points only when this is true and
        /// otherwise just renumbers them.
        /// </summary>
        public bool NeedDescOrder2 { get; set; }

        /// <summary>
        /// Defaults to ascending. ToSortCalibrationPoints2 switches it to descending for the four
        /// product types it recognises.
        /// </summary>
        private System.ComponentModel.ListSortDirection _SortDirection2 = System.ComponentModel.ListSortDirection.Ascending;
        public System.ComponentModel.ListSortDirection SortDirection2
        {
            get { return _SortDirection2; }
            set { SetPropertyValue(ref _SortDirection2, value, () => SortDirection2); }
        }

        /// <summary>
        /// Result of InitPointProfilePoints2. False means the stored Points2 were copied exactly;
        /// true means the preview was preferred, with the stored points as a fallback.
        /// </summary>
        public bool IsSetAutoDividPoints2 { get; set; }

        #endregion

        #region Property (流量计1)
        
        /// <summary>
        /// Flowmeter 1 mirrors the outlet members. Its selected and edited profiles use the
        /// flowmeter point profile type, which carries FlowRange, and its panel flags do not feed a
        /// fly-out state.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<CalibrationPointProfileBase> _CalibrationPointProfilesFlowmeter1 = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointProfileBase>();
        public System.Collections.ObjectModel.ObservableCollection<CalibrationPointProfileBase> CalibrationPointProfilesFlowmeter1
        {
            get { return _CalibrationPointProfilesFlowmeter1; }
            set { SetPropertyValue(ref _CalibrationPointProfilesFlowmeter1, value, () => CalibrationPointProfilesFlowmeter1); }
        }

        /// <summary>
        /// Flowmeter 1 history entry; SelectHistoryPointProfileFlowmeter1 makes it the edited
        /// profile.
        /// </summary>
        private PressureRegulatorWithFlowmeterCalibrationPointProfile _SelectedPointProfileFlowmeter1;
        public PressureRegulatorWithFlowmeterCalibrationPointProfile SelectedPointProfileFlowmeter1
        {
            get { return _SelectedPointProfileFlowmeter1; }
            set { SetPropertyValue(ref _SelectedPointProfileFlowmeter1, value, () => SelectedPointProfileFlowmeter1); }
        }

        /// <summary>
        /// Starts as an empty flowmeter profile so GetRangeFlowmeter1 and
        /// InitAutoDividRangeToolsFlowmeter1 can write into it during construction.
        /// </summary>
        private PressureRegulatorWithFlowmeterCalibrationPointProfile _PointProfileFlowmeter1 = new PressureRegulatorWithFlowmeterCalibrationPointProfile();
        /// <summary>
        /// Setting the edited flowmeter 1 profile rebuilds AutoDividPointsFlowmeter1 from the new
        /// profile's range rows.
        /// </summary>
        public virtual PressureRegulatorWithFlowmeterCalibrationPointProfile PointProfileFlowmeter1
        {
            get { return _PointProfileFlowmeter1; }
            set
            {
                SetPropertyValue(ref _PointProfileFlowmeter1, value, () => PointProfileFlowmeter1);
                GetPointsFlowmeter1();
            }
        }

        /// <summary>
        /// Flowmeter 1 preview built by GetPointsFlowmeter1. It is copied into Points by
        /// SaveAutoDividRangeToolsFlowmeter1 and by InitFlowmeter1PointProfile.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> AutoDividPointsFlowmeter1
        {
            get { return _AutoDividPointsFlowmeter1; }
            set { SetPropertyValue(ref _AutoDividPointsFlowmeter1, value, () => AutoDividPointsFlowmeter1); }
        }

        private System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> _AutoDividPointsFlowmeter1 = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();

        /// <summary>
        /// Unlike the outlet flags, the flowmeter panel flags only store their value and recompute
        /// no combined fly-out state.
        /// </summary>
        private bool _OpenHistoryPanelFlowmeter1;
        public bool OpenHistoryPanelFlowmeter1
        {
            get { return _OpenHistoryPanelFlowmeter1; }
            set { SetPropertyValue(ref _OpenHistoryPanelFlowmeter1, value, () => OpenHistoryPanelFlowmeter1); }
        }

        private bool _OpenDividRangePanelFlowmeter1;
        public bool OpenDividRangePanelFlowmeter1
        {
            get { return _OpenDividRangePanelFlowmeter1; }
            set { SetPropertyValue(ref _OpenDividRangePanelFlowmeter1, value, () => OpenDividRangePanelFlowmeter1); }
        }

        private bool _OpenCommonPointPanelFlowmeter1;
        public bool OpenCommonPointPanelFlowmeter1
        {
            get { return _OpenCommonPointPanelFlowmeter1; }
            set { SetPropertyValue(ref _OpenCommonPointPanelFlowmeter1, value, () => OpenCommonPointPanelFlowmeter1); }
        }


        /// <summary>
        /// Turned on by AddCommonPointFlowmeter1 to show the add-common-point dialog for flowmeter
        /// 1.
        /// </summary>
        private bool _IsShowAddCommonPointDialogFlowmeter1;
        public bool IsShowAddCommonPointDialogFlowmeter1
        {
            get { return _IsShowAddCommonPointDialogFlowmeter1; }
            set { SetPropertyValue(ref _IsShowAddCommonPointDialogFlowmeter1, value, () => IsShowAddCommonPointDialogFlowmeter1); }
        }

        /// <summary>
        /// Text typed for a flowmeter 1 common point. Every write also hides the error message, so
        /// a stale error disappears as soon as the user edits the value.
        /// </summary>
        private string _CommonPointsValueFlowmeter1;
        public string CommonPointsValueFlowmeter1
        {
            get { return _CommonPointsValueFlowmeter1; }
            set { SetPropertyValue(ref _CommonPointsValueFlowmeter1, value, () => CommonPointsValueFlowmeter1); IsShowErrorInfoFlowmeter1 = false; }
        }

        /// <summary>
        /// Error text for the flowmeter 1 common-point dialog; whether it shows is controlled
        /// separately by IsShowErrorInfoFlowmeter1.
        /// </summary>
        private string _ErrorInfoFlowmeter1;
        public string ErrorInfoFlowmeter1
        {
            get { return _ErrorInfoFlowmeter1; }
            set { SetPropertyValue(ref _ErrorInfoFlowmeter1, value, () => ErrorInfoFlowmeter1); }
        }


        private bool _IsShowErrorInfoFlowmeter1;
        public bool IsShowErrorInfoFlowmeter1
        {
            get { return _IsShowErrorInfoFlowmeter1; }
            set { SetPropertyValue(ref _IsShowErrorInfoFlowmeter1, value, () => IsShowErrorInfoFlowmeter1); }
        }


        /// <summary>
        /// Same insert and delete guard as the outlet, applied to the flowmeter 1 profile.
        /// </summary>
        public bool CanInsetOrDelPointFlowmeter1
        {
            get { return PointProfileFlowmeter1 != null
                && PointProfileFlowmeter1.Points != null
                && PointProfileFlowmeter1.SelectedPoint != null
                ; }
        }

        /// <summary>
        /// Clearing flowmeter 1 points needs a non-empty list.
        /// </summary>
        public bool CanClearPointFlowmeter1
        {
            get { return PointProfileFlowmeter1 != null
                && PointProfileFlowmeter1.Points != null
                && PointProfileFlowmeter1.Points.Count > 0
                ; }
        }

        /// <summary>
        /// Keeps at least one flowmeter 1 range row and needs a selected row;
        /// DelAutoDividRangeFlowmeter1 checks both conditions again.
        /// </summary>
        public bool CanDelAutoDividRangeFlowmeter1
        {
            get { return PointProfileFlowmeter1 != null
                && PointProfileFlowmeter1.SelectedInfo != null
                && PointProfileFlowmeter1.AutoDividRangeInfos.Count > 1
                ; }
        }


        /// <summary>
        /// Gates selecting and deleting a flowmeter 1 history entry on one being picked.
        /// </summary>
        public bool CanOperateHistoryFlowmeter1
        {
            get { return SelectedPointProfileFlowmeter1 != null; }
        }

        /// <summary>
        /// Set to true by InitFlowmeter1PointProfile before it fills the flowmeter 1 points.
        /// </summary>
        public bool IsSetAutoDividFlowmeter1Points { get; set; }
        #endregion
        #region Property (流量计2)

        /// <summary>
        /// Flowmeter 2 repeats the flowmeter 1 members exactly, working on PointProfileFlowmeter2
        /// and FlowRange2.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<CalibrationPointProfileBase> _CalibrationPointProfilesFlowmeter2 = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointProfileBase>();
        public System.Collections.ObjectModel.ObservableCollection<CalibrationPointProfileBase> CalibrationPointProfilesFlowmeter2
        {
            get { return _CalibrationPointProfilesFlowmeter2; }
            set { SetPropertyValue(ref _CalibrationPointProfilesFlowmeter2, value, () => CalibrationPointProfilesFlowmeter2); }
        }

        private PressureRegulatorWithFlowmeterCalibrationPointProfile _SelectedPointProfileFlowmeter2;
        public PressureRegulatorWithFlowmeterCalibrationPointProfile SelectedPointProfileFlowmeter2
        {
            get { return _SelectedPointProfileFlowmeter2; }
            set { SetPropertyValue(ref _SelectedPointProfileFlowmeter2, value, () => SelectedPointProfileFlowmeter2); }
        }

        /// <summary>
        /// Starts as an empty flowmeter profile so the constructor's flowmeter 2 steps have a
        /// target.
        /// </summary>
        private PressureRegulatorWithFlowmeterCalibrationPointProfile _PointProfileFlowmeter2 = new PressureRegulatorWithFlowmeterCalibrationPointProfile();
        /// <summary>
        /// Setting the edited flowmeter 2 profile rebuilds AutoDividPointsFlowmeter2.
        /// </summary>
        public virtual PressureRegulatorWithFlowmeterCalibrationPointProfile PointProfileFlowmeter2
        {
            get { return _PointProfileFlowmeter2; }
            set
            {
                SetPropertyValue(ref _PointProfileFlowmeter2, value, () => PointProfileFlowmeter2);
                GetPointsFlowmeter2();
            }
        }

        /// <summary>
        /// Flowmeter 2 preview built by GetPointsFlowmeter2; it may be replaced by the instance
        /// SequencingService returns.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> AutoDividPointsFlowmeter2
        {
            get { return _AutoDividPointsFlowmeter2; }
            set { SetPropertyValue(ref _AutoDividPointsFlowmeter2, value, () => AutoDividPointsFlowmeter2); }
        }

        private System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> _AutoDividPointsFlowmeter2 = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();

        private bool _OpenHistoryPanelFlowmeter2;
        public bool OpenHistoryPanelFlowmeter2
        {
            get { return _OpenHistoryPanelFlowmeter2; }
            set { SetPropertyValue(ref _OpenHistoryPanelFlowmeter2, value, () => OpenHistoryPanelFlowmeter2); }
        }

        private bool _OpenDividRangePanelFlowmeter2;
        public bool OpenDividRangePanelFlowmeter2
        {
            get { return _OpenDividRangePanelFlowmeter2; }
            set { SetPropertyValue(ref _OpenDividRangePanelFlowmeter2, value, () => OpenDividRangePanelFlowmeter2); }
        }

        private bool _OpenCommonPointPanelFlowmeter2;
        public bool OpenCommonPointPanelFlowmeter2
        {
            get { return _OpenCommonPointPanelFlowmeter2; }
            set { SetPropertyValue(ref _OpenCommonPointPanelFlowmeter2, value, () => OpenCommonPointPanelFlowmeter2); }
        }


        private bool _IsShowAddCommonPointDialogFlowmeter2;
        public bool IsShowAddCommonPointDialogFlowmeter2
        {
            get { return _IsShowAddCommonPointDialogFlowmeter2; }
            set { SetPropertyValue(ref _IsShowAddCommonPointDialogFlowmeter2, value, () => IsShowAddCommonPointDialogFlowmeter2); }
        }

        /// <summary>
        /// Every write to the flowmeter 2 common-point text also hides its error message.
        /// </summary>
        private string _CommonPointsValueFlowmeter2;
        public string CommonPointsValueFlowmeter2
        {
            get { return _CommonPointsValueFlowmeter2; }
            set { SetPropertyValue(ref _CommonPointsValueFlowmeter2, value, () => CommonPointsValueFlowmeter2); IsShowErrorInfoFlowmeter2 = false; }
        }

        private string _ErrorInfoFlowmeter2;
        public string ErrorInfoFlowmeter2
        {
            get { return _ErrorInfoFlowmeter2; }
            set { SetPropertyValue(ref _ErrorInfoFlowmeter2, value, () => ErrorInfoFlowmeter2); }
        }

        private bool _IsShowErrorInfoFlowmeter2;
        public bool IsShowErrorInfoFlowmeter2
        {
            get { return _IsShowErrorInfoFlowmeter2; }
            set { SetPropertyValue(ref _IsShowErrorInfoFlowmeter2, value, () => IsShowErrorInfoFlowmeter2); }
        }

        /// <summary>
        /// Flowmeter 2 insert and delete guard, the same as for flowmeter 1.
        /// </summary>
        public bool CanInsetOrDelPointFlowmeter2
        {
            get { return PointProfileFlowmeter2 != null
                && PointProfileFlowmeter2.Points != null
                && PointProfileFlowmeter2.SelectedPoint != null
                ; }
        }

        public bool CanClearPointFlowmeter2
        {
            get { return PointProfileFlowmeter2 != null
                && PointProfileFlowmeter2.Points != null
                && PointProfileFlowmeter2.Points.Count > 0
                ; }
        }

        /// <summary>
        /// Keeps at least one flowmeter 2 range row and needs a selected row.
        /// </summary>
        public bool CanDelAutoDividRangeFlowmeter2
        {
            get { return PointProfileFlowmeter2 != null
                && PointProfileFlowmeter2.SelectedInfo != null
                && PointProfileFlowmeter2.AutoDividRangeInfos.Count > 1
                ; }
        }


        public bool CanOperateHistoryFlowmeter2
        {
            get { return SelectedPointProfileFlowmeter2 != null; }
        }

        /// <summary>
        /// Set to true by InitFlowmeter2PointProfile before it fills the flowmeter 2 points.
        /// </summary>
        public bool IsSetAutoDividFlowmeter2Points { get; set; }
        #endregion

        #region DelegateCommand (除了流量计以外)
        /// <summary>
        /// Outlet command properties. They are assigned in InitCommand and stay null until it runs.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand OpenPointProfileHistoryPanel2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OpenAutoDividRangePanel2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand AddPoint2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand InsertPoint2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DelPoint2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand ClearPoint2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SelectChanged2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand AddAutoDividRange2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DelAutoDividRange2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SaveAutoDividRangeTools2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand CancelAutoDividRangeTools2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SetPointRangeChanged2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SetPointNumberChanged2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SelectHistoryPointProfile2Command { get; private set; }
        /// <summary>
        /// Declared in this group but assigned together with the flowmeter 1 commands in
        /// InitCommand.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand SelectHistoryPointProfileFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand CancelSelectHistoryPointPro2Command { get; private set; }
        #endregion
        #region DelegateCommand(流量计1)
        /// <summary>
        /// Flowmeter 1 commands, assigned in InitCommand to the private flowmeter 1 handlers.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand OpenPointProfileHistoryPanelFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OpenAutoDividRangePanelFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OpenCommonPointsPanelFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand AddPointFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand InsertPointFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DelPointFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand ClearPointFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SelectChangedFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand AddAutoDividRangeFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DelAutoDividRangeFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SaveAutoDividRangeToolsFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand CancelAutoDividRangeToolsFlowmeter1Command { get; private set; }


        public Cal2.Windows.Interfaces.IDelegateCommand CancelSelectHistoryPointProFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DelHistoryPointProfileFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SaveCommonPointsFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand AddCommonPointFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DelCommonPointFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DiaAddCommonPointFlowmeter1Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SetPointNumberChangedFlowmeter1Command { get; private set; }

        #endregion
        #region DelegateCommand(流量计2)
        /// <summary>
        /// Flowmeter 2 commands, assigned in InitCommand to the flowmeter 2 handlers.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand SelectHistoryPointProfileFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OpenPointProfileHistoryPanelFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OpenAutoDividRangePanelFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OpenCommonPointsPanelFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand AddPointFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand InsertPointFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DelPointFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand ClearPointFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SelectChangedFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand AddAutoDividRangeFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DelAutoDividRangeFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SaveAutoDividRangeToolsFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand CancelAutoDividRangeToolsFlowmeter2Command { get; private set; }


        public Cal2.Windows.Interfaces.IDelegateCommand CancelSelectHistoryPointProFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DelHistoryPointProfileFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SaveCommonPointsFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand AddCommonPointFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DelCommonPointFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DiaAddCommonPointFlowmeter2Command { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand SetPointNumberChangedFlowmeter2Command { get; private set; }
        #endregion
        #region Command

        /// <summary>
        /// 初始化命令
        /// </summary>
        public override void InitCommand()
        {
            // The base commands are created first, then the outlet and two flowmeter groups.
            // Commands built with a second lambda re-read the matching Can* property as their
            // enable condition, so those properties must stay cheap and free of side effects.
            base.InitCommand();
            OpenPointProfileHistoryPanel2Command = new Cal2.Windows.Mvvm.DelegateCommand(OpenPointProfileHistoryPanel2);
            OpenAutoDividRangePanel2Command = new Cal2.Windows.Mvvm.DelegateCommand(OpenAutoDividRangePanel2);
            AddPoint2Command = new Cal2.Windows.Mvvm.DelegateCommand(AddPoint2);
            InsertPoint2Command = new Cal2.Windows.Mvvm.DelegateCommand(InsertPoint2, () => CanInsetOrDelPoint2);
            DelPoint2Command = new Cal2.Windows.Mvvm.DelegateCommand(DelPoint2, () => CanInsetOrDelPoint2);
            ClearPoint2Command = new Cal2.Windows.Mvvm.DelegateCommand(ClearPoint2, () => CanClearPoint2);
            // The selection command is typed with SelectionChangedEventArgs because SelectChanged2
            // reads the DataGrid from e.Source.
            SelectChanged2Command = new Cal2.Windows.Mvvm.DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(SelectChanged2);
            AddAutoDividRange2Command = new Cal2.Windows.Mvvm.DelegateCommand(AddAutoDividRange2);
            DelAutoDividRange2Command = new Cal2.Windows.Mvvm.DelegateCommand(DelAutoDividRange2, () => CanDelAutoDividRange2);
            SaveAutoDividRangeTools2Command = new Cal2.Windows.Mvvm.DelegateCommand(SaveAutoDividRangeTools2);
            CancelAutoDividRangeTools2Command = new Cal2.Windows.Mvvm.DelegateCommand(CancelAutoDividRangeTools2);
            SetPointRangeChanged2Command = new Cal2.Windows.Mvvm.DelegateCommand(SetPointRangeChanged2);
            SetPointNumberChanged2Command = new Cal2.Windows.Mvvm.DelegateCommand(SetPointNumberChanged2);
            SelectHistoryPointProfile2Command = new Cal2.Windows.Mvvm.DelegateCommand(SelectHistoryPointProfile2, () => CanOperateHistory2);
            CancelSelectHistoryPointPro2Command = new Cal2.Windows.Mvvm.DelegateCommand(CancelSelectHistoryPointProfile2);

            // Flowmeter 1 wiring; its history selection and deletion are both gated by
            // CanOperateHistoryFlowmeter1.
            OpenPointProfileHistoryPanelFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(OpenPointProfileHistoryPanelFlowmeter1);
            OpenAutoDividRangePanelFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(OpenAutoDividRangePanelFlowmeter1);
            OpenCommonPointsPanelFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(OpenCommonPointsPanelFlowmeter1);
            AddPointFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(AddPointFlowmeter1);
            InsertPointFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(InsertPointFlowmeter1, () => CanInsetOrDelPointFlowmeter1);
            DelPointFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(DelPointFlowmeter1, () => CanInsetOrDelPointFlowmeter1);
            ClearPointFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(ClearPointFlowmeter1, () => CanClearPointFlowmeter1);
            SelectChangedFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(SelectChangedFlowmeter1);
            AddAutoDividRangeFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(AddAutoDividRangeFlowmeter1);
            DelAutoDividRangeFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(DelAutoDividRangeFlowmeter1, () => CanDelAutoDividRangeFlowmeter1);
            SaveAutoDividRangeToolsFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(SaveAutoDividRangeToolsFlowmeter1);
            CancelAutoDividRangeToolsFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(CancelAutoDividRangeToolsFlowmeter1);
            SelectHistoryPointProfileFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(SelectHistoryPointProfileFlowmeter1, () => CanOperateHistoryFlowmeter1);
            CancelSelectHistoryPointProFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(CancelSelectHistoryPointProfileFlowmeter1);
            DelHistoryPointProfileFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(DelHistoryPointProfileFlowmeter1, () => CanOperateHistoryFlowmeter1);
            SaveCommonPointsFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(SaveCommonPointsFlowmeter1);
            AddCommonPointFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(AddCommonPointFlowmeter1);
            DelCommonPointFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(DelCommonPointFlowmeter1);
            DiaAddCommonPointFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(DiaAddCommonPointFlowmeter1);
            SetPointNumberChangedFlowmeter1Command = new Cal2.Windows.Mvvm.DelegateCommand(SetPointNumberChangedFlowmeter1);

            // Flowmeter 2 wiring, mirroring flowmeter 1.
            OpenPointProfileHistoryPanelFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(OpenPointProfileHistoryPanelFlowmeter2);
            OpenAutoDividRangePanelFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(OpenAutoDividRangePanelFlowmeter2);
            OpenCommonPointsPanelFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(OpenCommonPointsPanelFlowmeter2);
            AddPointFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(AddPointFlowmeter2);
            InsertPointFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(InsertPointFlowmeter2, () => CanInsetOrDelPointFlowmeter2);
            DelPointFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(DelPointFlowmeter2, () => CanInsetOrDelPointFlowmeter2);
            ClearPointFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(ClearPointFlowmeter2, () => CanClearPointFlowmeter2);
            SelectChangedFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand<System.Windows.Controls.SelectionChangedEventArgs>(SelectChangedFlowmeter2);
            AddAutoDividRangeFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(AddAutoDividRangeFlowmeter2);
            DelAutoDividRangeFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(DelAutoDividRangeFlowmeter2, () => CanDelAutoDividRangeFlowmeter2);
            SaveAutoDividRangeToolsFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(SaveAutoDividRangeToolsFlowmeter2);
            CancelAutoDividRangeToolsFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(CancelAutoDividRangeToolsFlowmeter2);
            SelectHistoryPointProfileFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(SelectHistoryPointProfileFlowmeter2, () => CanOperateHistoryFlowmeter2);
            CancelSelectHistoryPointProFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(CancelSelectHistoryPointProfileFlowmeter2);
            DelHistoryPointProfileFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(DelHistoryPointProfileFlowmeter2, () => CanOperateHistoryFlowmeter2);
            SaveCommonPointsFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(SaveCommonPointsFlowmeter2);
            AddCommonPointFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(AddCommonPointFlowmeter2);
            DelCommonPointFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(DelCommonPointFlowmeter2);
            DiaAddCommonPointFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(DiaAddCommonPointFlowmeter2);
            SetPointNumberChangedFlowmeter2Command = new Cal2.Windows.Mvvm.DelegateCommand(SetPointNumberChangedFlowmeter2);
        }
        #endregion

        /// <summary>
        /// Leaves every list at its field initializer: empty collections, blank profiles and no
        /// range rows.
        /// </summary>
        public PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel()
        {

        }

        /// <summary>
        /// After the base constructor runs, each extra list is prepared in the same order. The
        /// range comes first because later steps read PointProfile2.Range. Range rows come next
        /// because GetPoints expands them into the preview. The preview must exist before the
        /// Init*PointProfile step, which copies it into Points when auto division applies.
        /// </summary>
        public PressureRegulatorWithFlowmeterCalibrationPointProfileViewModel(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile) : base(profile)
        {
            #region 出口
            // Decides the outlet sort direction from the UUT type before any outlet points are
            // loaded.
            ToSortCalibrationPoints2(profile);
            GetRange2(profile);
            InitAutoDividRangeTools2(profile);
            // Fills AutoDividPoints2 so InitPointProfilePoints2 can copy it in the next step.
            GetPoints2();
            InitPointProfilePoints2(profile);
            #endregion

            #region 流量计1
            // Flowmeter 1 follows the same range, rows, preview, points order.
            GetRangeFlowmeter1(profile);
            InitAutoDividRangeToolsFlowmeter1(profile);
            GetPointsFlowmeter1();
            InitFlowmeter1PointProfile(profile);
            #endregion
            #region 流量计2
            // Flowmeter 2 follows the same order. Its point initialisation also rebuilds the
            // preview at the end.
            GetRangeFlowmeter2(profile);
            InitAutoDividRangeToolsFlowmeter2(profile);
            GetPointsFlowmeter2();
            InitFlowmeter2PointProfile(profile);
            #endregion

        }
        /// <summary>
        /// 初始化调校点
        /// </summary>
        /// <param name="profile"></param>
        public override void InitPointProfilePoints(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // Builds a range from the smallest and largest stored set points. If
            // PointProfile.Range.IsOverrideRange accepts that span, the stored points are copied
            // as they are; otherwise the preview AutoDividPoints is used, falling back to the
            // stored points. The rated inlet filter then runs on whichever source was used.
            Cal2.MetrologyBase.PressureRange range = null;
            IsSetAutoDividPoints = true;
            // A null or empty stored list skips the span check and leaves IsSetAutoDividPoints
            // true, so only the preview can supply points.
            if (profile != null && profile.Points != null && profile.Points.Count > 0)
            {
                // Lower bound of the span: the point with the smallest SetPoint, in that point's
                // unit.
                var resultdWithToleranceDown = new Pressure(
                    profile.Points.OrderBy(t => t.SetPoint).FirstOrDefault().SetPoint,
                    profile.Points.OrderBy(t => t.SetPoint).FirstOrDefault().Unit);

                // Upper bound: the largest SetPoint. Both bounds carry the unit of the lowest
                // point. For example, stored points 0, 5 and 10 give the range 0 to 10.
                var resultdWithToleranceUp = new Pressure(
                    profile.Points.OrderByDescending(t => t.SetPoint).FirstOrDefault().SetPoint,
                     profile.Points.OrderBy(t => t.SetPoint).FirstOrDefault().Unit);
                range = new PressureRange(resultdWithToleranceDown, resultdWithToleranceUp);
                if (PointProfile.Range != null && PointProfile.Range.IsOverrideRange(range))
                {
                    IsSetAutoDividPoints = false;
                }
            }

            // The flag only becomes false inside the non-empty check above, so profile.Points is
            // known to be non-null here.
            if (!IsSetAutoDividPoints)
            {
                foreach (var item in profile.Points)
                {
                    // Points are cloned so that edits in the grid do not change the profile's
                    // stored list.
                    PointProfile.Points.Add(item.Clone() as CalibrationPointInfo);
                }
            }
            else
            {
                if (AutoDividPoints != null && AutoDividPoints.Count > 0)
                {
                    foreach (var item in AutoDividPoints)
                    {
                        PointProfile.Points.Add(item.Clone() as CalibrationPointInfo);
                    }
                }
                else if (profile.Points != null)
                {
                    foreach (var item in profile.Points)
                    {
                        PointProfile.Points.Add(item.Clone() as CalibrationPointInfo);
                    }
                }
            }
            // Runs last so points above the rated inlet pressure are removed whichever source
            // supplied them.
            RatedPressureFilter();
        }


        /// <summary>
        /// 初始化调校点(出口)
        /// </summary>
        /// <param name="profile"></param>
        public void InitPointProfilePoints2(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // Outlet version of InitPointProfilePoints: it compares the span of Points2 against
            // PointProfile2.Range and finishes with RatedPressureFilter2. For a profile that is
            // not a regulator profile the cast yields null, the flag stays true, and only the
            // preview can contribute points.
            var pressureRegulatorWithFlowmeterCalibrationProfile = profile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
            Cal2.MetrologyBase.PressureRange range = null;
            IsSetAutoDividPoints2 = true;
            // Span check on the stored outlet points. Without stored points, the preview decides
            // the outlet list.
            if (pressureRegulatorWithFlowmeterCalibrationProfile != null && pressureRegulatorWithFlowmeterCalibrationProfile.Points2 != null && pressureRegulatorWithFlowmeterCalibrationProfile.Points2.Count > 0)
            {
                var resultdWithToleranceDown = new Pressure(
                           pressureRegulatorWithFlowmeterCalibrationProfile.Points2.OrderBy(t => t.SetPoint).FirstOrDefault().SetPoint,
                           pressureRegulatorWithFlowmeterCalibrationProfile.Points2.OrderBy(t => t.SetPoint).FirstOrDefault().Unit);

                // Upper bound from the highest Points2 value, with the unit again taken from the
                // lowest point.
                var resultdWithToleranceUp = new Pressure(
                    pressureRegulatorWithFlowmeterCalibrationProfile.Points2.OrderByDescending(t => t.SetPoint).FirstOrDefault().SetPoint,
                     pressureRegulatorWithFlowmeterCalibrationProfile.Points2.OrderBy(t => t.SetPoint).FirstOrDefault().Unit);
                range = new PressureRange(resultdWithToleranceDown, resultdWithToleranceUp);
                // PointProfile2.Range was set by GetRange2 earlier in the constructor. If it is
                // still null, the preview path is used.
                if (PointProfile2.Range != null && PointProfile2.Range.IsOverrideRange(range))
                {
                    IsSetAutoDividPoints2 = false;
                }
            }

            if (!IsSetAutoDividPoints2)
            {
                foreach (var item in pressureRegulatorWithFlowmeterCalibrationProfile.Points2)
                {
                    PointProfile2.Points.Add(item.Clone() as CalibrationPointInfo);
                }
            }
            else
            {
                if (AutoDividPoints2 != null && AutoDividPoints2.Count > 0)
                {
                    foreach (var item in AutoDividPoints2)
                    {
                        PointProfile2.Points.Add(item.Clone() as CalibrationPointInfo);
                    }
                }
                else if (pressureRegulatorWithFlowmeterCalibrationProfile != null && pressureRegulatorWithFlowmeterCalibrationProfile.Points2 != null)
                {
                    foreach (var item in pressureRegulatorWithFlowmeterCalibrationProfile.Points2)
                    {
                        PointProfile2.Points.Add(item.Clone() as CalibrationPointInfo);
                    }
                }
            }
            // Removes outlet points above the rated outlet pressure and makes sure the rated value
            // itself is present.
            RatedPressureFilter2();
        }

        public void ToSortCalibrationPoints2(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // Starts from "no special ordering". A null or unknown UUT type leaves NeedDescOrder2
            // false and SortDirection2 unchanged, and profile itself must not be null.
            NeedDescOrder2 = false;
            if (profile.UUTConfiguration != null && profile.UUTConfiguration.CurrentUUTType != null)
            {
                switch (profile.UUTConfiguration.CurrentUUTType.UUTTypeID)
                {
                    // Each of these four product types asks for outlet points from highest to
                    // lowest.
                    case (int)(Cal2.DomainModel.Common.Enums.MDCSProductType.Pro7_Pressure_regulator_with_Inspector_smart_reference):
                    case (int)(Cal2.DomainModel.Common.Enums.MDCSProductType.Regular_7_Pressure_regulator_with_Inspector_smart_reference):
                        NeedDescOrder2 = true;
                        SortDirection2 = System.ComponentModel.ListSortDirection.Descending;
                        break;

                    case (int)(Cal2.DomainModel.Common.Enums.MDCSProductType.Pro11_Pressure_regulator_with_flowmeter):
                    case (int)(Cal2.DomainModel.Common.Enums.MDCSProductType.Regular_11_Pressure_regulator_with_flowmeter):
                        NeedDescOrder2 = true;
                        SortDirection2 = System.ComponentModel.ListSortDirection.Descending;
                        break;
                }
            }
        }

        public void GetRange2(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // Copies the Range2 reference of a regulator profile into the outlet profile. Any
            // other profile type leaves PointProfile2.Range as it was.
            var pressureRegulatorWithFlowmeterCalibrationProfile = profile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
            if (pressureRegulatorWithFlowmeterCalibrationProfile != null)
            {
                PointProfile2.Range = pressureRegulatorWithFlowmeterCalibrationProfile.Range2;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> SortPoints2(System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo> points)
        {
            // Null input returns null. Because a reordered result is a new collection, callers
            // must use the return value and not the argument.
            if (points == null)
                return null;

            // Without NeedDescOrder2 the incoming order is kept and only the numbering below is
            // applied.
            if (NeedDescOrder2)
            {
                if (SortDirection2 == System.ComponentModel.ListSortDirection.Descending)
                {
                    // Example: set points 0, 5 and 10 with Descending become 10, 5 and 0, numbered
                    // 1, 2 and 3.
                    points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>(points.OrderByDescending(t => t.SetPoint));
                }
                else if (SortDirection2 == System.ComponentModel.ListSortDirection.Ascending)
                {
                    points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>(points.OrderBy(t => t.SetPoint));
                }
            }
            // Numbers points 1..n in their final order and raises the change so the grid shows the
            // new numbers.
            var seqNum = 1;
            foreach (var item in points)
            {
                item.SequenceNumber = seqNum++;
                item.RaiseSequenceNumberPropertyChanged();
            }
            return points;
        }

        public void UpdatePoints2()
        {
            // Turns the text typed in each grid row into SetPoint, rounded to 7 decimals; for
            // example, "1.234567891" becomes 1.2345679. Text that does not parse under the current
            // culture becomes NaN.
            foreach (var item in PointProfile2.Points)
            {
                double setPoint = 0;
                if (double.TryParse(item.BindingSetPoint, out setPoint))
                    item.SetPoint = Math.Round(setPoint, 7);
                else
                    item.SetPoint = double.NaN;
            }
            // Rewrites the binding text from the parsed values through the base helper, so the
            // grid shows what was actually stored.
            UpdateBindingSetPoint(PointProfile2.Points);

            // Zero counts in both totals and NaN in neither. For example, points -5, 0 and 5 give
            // SetPointNumber 2 and NegativeSetPointNumber 2.
            PointProfile2.SetPointNumber = (PointProfile2.Points != null && PointProfile2.Points.Count > 0) ? PointProfile2.Points.Where(t => t.SetPoint >= 0).Count() : 0;
            PointProfile2.NegativeSetPointNumber = (PointProfile2.Points != null && PointProfile2.Points.Count > 0) ? PointProfile2.Points.Where(t => t.SetPoint <= 0).Count() : 0;
        }

        public void SetFlyOutState2()
        {
            // The fly-out stays open while any of the three outlet panels is open.
            IsFlyOutOpen2 = OpenHistoryPanel2 || OpenDividRangePanel2 || OpenCommonPointPanel2;
        }

        public void DelPoint2()
        {
            // Each pass takes SelectedPoints[0] and removes it from Points. SelectedPoints is
            // rebuilt by SelectChanged2 whenever the grid raises SelectionChanged.
            var selectCount = PointProfile2.SelectedPoints.Count();
            var currentIndex = -1;
            for (int i = 0; i < selectCount; i++)
            {
                var p = PointProfile2.SelectedPoints[0];
                var count = PointProfile2.SelectedPoints.Count;
                // The index is recorded only when one selected item is left. The next point then
                // moves into that slot and receives the focus.
                if (count == 1)
                    currentIndex = PointProfile2.Points.IndexOf(p);

                PointProfile2.Points.Remove(p);
            }

            var maxIndex = PointProfile2.Points.Count;
            // Example: A, B, C, D with only C selected (index 2) become A, B, D and D is selected.
            // Removing D (index 3) makes currentIndex equal the new count 3, so the last point, C,
            // is selected. If the list becomes empty, both values are 0 and LastOrDefault yields
            // null.
            if (maxIndex >= 0 && currentIndex >= 0)
            {
                if (maxIndex == currentIndex)
                    PointProfile2.SelectedPoint = PointProfile2.Points.LastOrDefault();
                else
                    PointProfile2.SelectedPoint = PointProfile2.Points[currentIndex];
            }
            // Renumbers the remaining points so the sequence has no gaps.
            UpdatePointsSequenceNumber2();
        }


        public void ClearPoint2()
        {
            // The confirmation defaults to No; the outlet list is cleared only on an explicit Yes.
            if (Cal2.Wpf.ModuleBase.ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE"), System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes)
            {
                PointProfile2.Points.Clear();
            }
        }

        public void InsertPoint2()
        {
            // Without a selection IndexOf returns -1 and nothing is inserted.
            var index = PointProfile2.Points.IndexOf(PointProfile2.SelectedPoint);
            if (index == -1)
                return;

            var newPoint = (CalibrationPointInfo)PointProfile2.SelectedPoint.Clone();
            // The copy goes before the selected point and becomes the selection. For example, A,
            // B, C with B selected become A, B', B, C.
            PointProfile2.Points.Insert(index, newPoint);
            PointProfile2.SelectedPoint = newPoint;
            UpdatePointsSequenceNumber2();
        }

        public void AddPoint2()
        {
            CalibrationPointInfo newPoint = null;
            // A new row copies the last point, so repeated adds keep its value and unit.
            if (PointProfile2.Points.Count > 0)
            {
                newPoint = (PointProfile2.Points.LastOrDefault().Clone()) as CalibrationPointInfo;
            }
            else
            {
                // For an empty list the unit comes from the Pro profile's input-signal unit, then
                // from the range unit, otherwise it stays empty. The point starts at 0.
                string unitName = "";
                if (PointProfile2 is Pro_CalibrationPointProfileBase)
                {
                    unitName = (PointProfile2 as Pro_CalibrationPointProfileBase).InputSignalUnit;
                }
                if (string.IsNullOrEmpty(unitName) && PointProfile2.Range != null && PointProfile2.Range.Unit != null)
                {
                    unitName = PointProfile2.Range.Unit.Name;
                }
                newPoint = new CalibrationPointInfo(0, unitName);
                // Fills the binding text so the grid shows the 0 and does not start blank.
                newPoint.BindingSetPoint = newPoint.SetPoint.ToString();
            }
            PointProfile2.Points.Add(newPoint);
            PointProfile2.SelectedPoint = newPoint;
            UpdatePointsSequenceNumber2();
        }

        private void SelectChanged2(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Mirrors the grid selection into PointProfile2.SelectedPoints. It creates the list on
            // first use and otherwise clears it, so the list always matches the current grid
            // selection.
            if (PointProfile2.SelectedPoints == null)
                PointProfile2.SelectedPoints = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
            else
                PointProfile2.SelectedPoints.Clear();
            // e.Source must be the DataGrid that raised the event, and every selected item must be
            // a CalibrationPointInfo.
            foreach (var item in (e.Source as System.Windows.Controls.DataGrid).SelectedItems)
            {
                PointProfile2.SelectedPoints.Add((CalibrationPointInfo)item);
            }
        }

        public void UpdatePointsSequenceNumber2()
        {
            // Does nothing without points; otherwise numbers the outlet rows 1..n in list order.
            if (PointProfile2 == null || PointProfile2.Points == null || PointProfile2.Points.Count == 0)
                return;
            var seqNum = 1;
            foreach (var p in PointProfile2.Points)
            {
                p.SequenceNumber = seqNum++;
                p.RaiseSequenceNumberPropertyChanged();
            }
        }

        public void OpenAutoDividRangePanel2(object obj)
        {
            // Through the property setter this also opens the outlet fly-out.
            OpenDividRangePanel2 = true;
        }

        public void OpenPointProfileHistoryPanel2(object obj)
        {
            OpenHistoryPanel2 = true;
        }

        /// <summary>
        /// Makes the picked history profile itself (not a copy) the edited outlet profile, which
        /// rebuilds the preview. The panel closes even if nothing was picked.
        /// </summary>
        public void SelectHistoryPointProfile2()
        {
            if (SelectedPointProfile2 != null)
                PointProfile2 = SelectedPointProfile2;

            OpenHistoryPanel2 = false;
        }

        private void CancelSelectHistoryPointProfile2(object obj)
        {
            OpenHistoryPanel2 = false;
        }

        public void SetPointRangeChanged2(object obj)
        {
            // obj must be an AutoDividRangeInfo. It becomes the selected row and is told its point
            // count changed before the preview is rebuilt.
            PointProfile2.SelectedInfo = obj as AutoDividRangeInfo;
            PointProfile2.SelectedInfo.SetPointNumberChanged(true);
            GetPoints2();
        }

        public void SetPointNumberChanged2(object obj)
        {
            // Same steps as SetPointRangeChanged2, bound to the point-count cell of a range row.
            PointProfile2.SelectedInfo = obj as AutoDividRangeInfo;
            PointProfile2.SelectedInfo.SetPointNumberChanged(true);
            GetPoints2();
        }

        public override void SaveAutoDividRangeTools()
        {
            // The base save runs first, then the rated inlet filter clips the newly copied inlet
            // points.
            base.SaveAutoDividRangeTools();
            RatedPressureFilter();
        }

        private void RatedPressureFilter()
        {
            // The filter only applies to regulator profiles. For the inlet list, Range must be
            // non-null whenever the rated point has to be added.
            var regulatorProfile = _CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
            if (regulatorProfile == null)
                return;

            // Removes every inlet point above the rated inlet pressure. The list is materialised
            // first so removing does not disturb the enumeration.
            var overPoints = PointProfile.Points.Where(p => p.SetPoint > regulatorProfile.RatedInletPressure).ToList();
            foreach (var item in overPoints)
            {
                PointProfile.Points.Remove(item);
            }
            // An exact match is required, so a value of 9.9999999 against a rated 10 still causes
            // a point of 10 to be added.
            if (!PointProfile.Points.Any(p => p.SetPoint == regulatorProfile.RatedInletPressure))
            {
                var ratedPoint = new CalibrationPointInfo(regulatorProfile.RatedInletPressure, regulatorProfile.Range.Unit.Name);
                var lastPoint = PointProfile.Points.OrderBy(p => p.SequenceNumber).LastOrDefault();
                var lastSequenceNumber = lastPoint == null ? 0 : lastPoint.SequenceNumber;
                // The rated point goes to the end, numbered one past the highest remaining number.
                // For example, 0 (1), 5 (2) and 12 (3) with rated 10 become 0 (1), 5 (2) and 10
                // (3).
                ratedPoint.SequenceNumber = lastSequenceNumber + 1;
                PointProfile.Points.Add(ratedPoint);
            }
        }

        public void SaveAutoDividRangeTools2()
        {
            // Replaces the outlet points with clones of the preview, so later preview rebuilds
            // cannot change the saved list.
            PointProfile2.Points.Clear();
            foreach (var item in AutoDividPoints2)
            {
                PointProfile2.Points.Add(item.Clone() as CalibrationPointInfo);
            }
            OpenDividRangePanel2 = false;
            // The rated outlet filter runs after the copy, like the inlet save.
            RatedPressureFilter2();
        }

        private void RatedPressureFilter2()
        {
            // Skips filtering without a regulator profile or without Range2, because the unit of
            // the rated point comes from Range2.
            var regulatorProfile = _CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
            if (regulatorProfile == null || regulatorProfile.Range2 == null)
                return;

            // Removes outlet points above the rated outlet pressure, then adds that pressure at
            // the end if no point equals it exactly.
            var overPoints = PointProfile2.Points.Where(p => p.SetPoint > regulatorProfile.RatedOutletPressure).ToList();
            foreach (var item in overPoints)
            {
                PointProfile2.Points.Remove(item);
            }
            if (!PointProfile2.Points.Any(p => p.SetPoint == regulatorProfile.RatedOutletPressure))
            {
                var ratedPoint = new CalibrationPointInfo(regulatorProfile.RatedOutletPressure, regulatorProfile.Range2.Unit.Name);
                var lastPoint = PointProfile2.Points.OrderBy(p => p.SequenceNumber).LastOrDefault();
                var lastSequenceNumber = lastPoint == null ? 0 : lastPoint.SequenceNumber;
                ratedPoint.SequenceNumber = lastSequenceNumber + 1;
                PointProfile2.Points.Add(ratedPoint);
            }
        }

        private void CancelAutoDividRangeTools2()
        {
            // Closes the panel without copying, so PointProfile2.Points keeps its values and the
            // preview is simply left as it is.
            OpenDividRangePanel2 = false;
        }

        public void DelAutoDividRange2()
        {
            // The only remaining row is never removed. A null SelectedInfo makes Remove find
            // nothing.
            if (PointProfile2.AutoDividRangeInfos.Count == 1)
                return;
            PointProfile2.AutoDividRangeInfos.Remove(PointProfile2.SelectedInfo);
            // Renumbers the rows before rebuilding the preview from the rows that remain.
            AutoDividRangeToolChanged2();
            GetPoints2();
        }

        public void AddAutoDividRange2()
        {
            // Adds a row spanning the whole outlet range with no point count, and uses the same
            // bounds as its limits. PointProfile2.Range and its unit must be set.
            PointProfile2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(PointProfile2.Range.Down.P, PointProfile2.Range.Up.P, null, PointProfile2.Range.Unit.Name, PointProfile2.Range.Up.P, PointProfile2.Range.Down.P, true));
            AutoDividRangeToolChanged2();
            GetPoints2();
        }

        /// <summary>
        /// 初始化自动调校工具
        /// </summary>
        /// <param name="profile"></param>
        public void InitAutoDividRangeTools2(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // Rebuilds the outlet range rows from Range2. Point counts come from the stored
            // Points2 when there are any, otherwise from the profile's SetPointNumber2 and
            // NegativeSetPointNumber2; a non-regulator profile leaves the rows unchanged.
            var pressureRegulatorWithFlowmeterCalibrationProfile = profile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
            if (pressureRegulatorWithFlowmeterCalibrationProfile == null)
            {
                return;
            }
            PointProfile2.AutoDividRangeInfos.Clear();

            var points2 = pressureRegulatorWithFlowmeterCalibrationProfile.Points2;
            var range2 = pressureRegulatorWithFlowmeterCalibrationProfile.Range2;
            // Stored points with value 0 count in both the positive and the negative total.
            var pointNumByRange = points2 != null && points2.Count > 0 ? points2.Where(t => t.SetPoint >= 0).Count() : pressureRegulatorWithFlowmeterCalibrationProfile.SetPointNumber2;
            var negativePointNumByRange = points2 != null && points2.Count > 0 ? points2.Where(t => t.SetPoint <= 0).Count() : pressureRegulatorWithFlowmeterCalibrationProfile.NegativeSetPointNumber2;

            if (profile is Cal2.DomainModel.Calibration.Profiles.PressureTransmitterCalibrationProfile)
            {
                if (range2.RangeType == PressureRangeType.Negative)
                    pointNumByRange = negativePointNumByRange;
                // A compound range combines both counts into one row and subtracts one when a 0
                // point exists, because 0 was counted twice. For example, -1, -0.5, 0, 2 and 4
                // give 3 + 3 - 1 = 5.
                if (range2.RangeType == PressureRangeType.Compound)
                {
                    pointNumByRange += negativePointNumByRange;
                    if (points2.Any(t => t.SetPoint == 0))
                        pointNumByRange = pointNumByRange - 1;
                }
                PointProfile2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(range2.Down.P, range2.Up.P, pointNumByRange, range2.Unit.Name, range2.Up.P, range2.Down.P, true));
            }
            else if (range2 != null)
            {
                // Otherwise a compound range is split at 0 into a negative row and a positive row.
                // For example, -1 to 4 with the points above gives -1..0 with 3 points and 0..4
                // with 3 points.
                if (range2.RangeType == PressureRangeType.Compound)
                {
                    PointProfile2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(range2.Down.P, 0, negativePointNumByRange, range2.Unit.Name, range2.Up.P, range2.Down.P, true));
                    PointProfile2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(0, range2.Up.P, pointNumByRange, range2.Unit.Name, range2.Up.P, range2.Down.P, true));
                }
                else if (range2.RangeType == PressureRangeType.Positive)
                {
                    // Positive and negative ranges get one row each with the matching count. Any
                    // other range type produces no row.
                    PointProfile2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(range2.Down.P, range2.Up.P, pointNumByRange, range2.Unit.Name, range2.Up.P, range2.Down.P, true));
                }
                else if (range2.RangeType == PressureRangeType.Negative)
                {
                    PointProfile2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(range2.Down.P, range2.Up.P, negativePointNumByRange, range2.Unit.Name, range2.Up.P, range2.Down.P, true));
                }
            }
            // Gives the new rows their display numbers.
            AutoDividRangeToolChanged2();
        }

        public void AutoDividRangeToolChanged2()
        {
            // Numbers the rows "1", "2" and so on in list order. It must run after every add or
            // delete so the numbers have no gaps.
            int i = 1;
            foreach (var item in PointProfile2.AutoDividRangeInfos)
            {
                item.No = (i++).ToString();
            }
        }

        public void GetPoints2()
        {
            // Concatenates each row's points in row order, skipping a point equal to the one just
            // added. For example, -1, -0.5, 0 followed by 0, 2, 4 gives -1, -0.5, 0, 2, 4. Only
            // neighbouring duplicates are dropped, so equal values further apart stay.
            AutoDividPoints2.Clear();
            foreach (var range in PointProfile2.AutoDividRangeInfos)
            {
                foreach (var point in range.Points)
                {
                    var lastData = AutoDividPoints2.LastOrDefault();
                    if (lastData != null && point.SetPoint == lastData.SetPoint) continue;
                    AutoDividPoints2.Add(point);
                }
            }
            // Refreshes the binding text, then numbers the preview 1..n before handing it to the
            // sequencing service.
            UpdateBindingSetPoint(AutoDividPoints2);
            var seq = 1;
            foreach (var point in AutoDividPoints2)
            {
                point.SequenceNumber = seq++;
                point.RaiseSequenceNumberPropertyChanged();
            }
            // The service's result replaces the preview collection. Code holding the old instance
            // will not see later rebuilds.
            AutoDividPoints2 = Cal2.Core.Services.SequencingService.SetCollectionSequence(AutoDividPoints2);
        }

        #region 流量计1
        #region Methord (流量计1)
        private void InitFlowmeter1PointProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // Fills the flowmeter 1 points from a regulator profile. The flag is set to true just
            // before, so the preview is copied when it has points; otherwise the stored
            // FlowPoints1 are copied. No rated filter applies to flow points.
            var profileFlowmeter = profile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
            IsSetAutoDividFlowmeter1Points = true;

            // A profile that is not a regulator profile leaves the flowmeter 1 list empty.
            if (profileFlowmeter == null) return;

            if (!IsSetAutoDividFlowmeter1Points)
            {
                foreach (var item in profileFlowmeter.FlowPoints1)
                {
                    PointProfileFlowmeter1.Points.Add(item.Clone() as CalibrationPointInfo);
                }
            }
            else
            {
                if (AutoDividPointsFlowmeter1 != null && AutoDividPointsFlowmeter1.Count > 0)
                {
                    foreach (var item in AutoDividPointsFlowmeter1)
                    {
                        PointProfileFlowmeter1.Points.Add(item.Clone() as CalibrationPointInfo);
                    }
                }
                else if (profileFlowmeter.FlowPoints1 != null)
                {
                    foreach (var item in profileFlowmeter.FlowPoints1)
                    {
                        PointProfileFlowmeter1.Points.Add(item.Clone() as CalibrationPointInfo);
                    }
                }
            }
        }

        private void GetRangeFlowmeter1(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // Copies FlowRange1 into the flowmeter 1 profile. Adding points and range rows later
            // reads the range from _CalibrationProfile, not from this copy.
            var profileFlowmeter = profile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
            if (profileFlowmeter != null)
            {
                PointProfileFlowmeter1.FlowRange = profileFlowmeter.FlowRange1;
            }
        }

        public void UpdatePointsFlowmeter1()
        {
            // Same parsing as UpdatePoints2: text becomes SetPoint rounded to 7 decimals,
            // unparseable text becomes NaN, and zero counts in both totals.
            foreach (var item in PointProfileFlowmeter1.Points)
            {
                double setPoint = 0;
                if (double.TryParse(item.BindingSetPoint, out setPoint))
                    item.SetPoint = Math.Round(setPoint, 7);
                else
                    item.SetPoint = double.NaN;
            }
            UpdateBindingSetPoint(PointProfileFlowmeter1.Points);

            PointProfileFlowmeter1.SetPointNumber = PointProfileFlowmeter1.Points == null || PointProfileFlowmeter1.Points.Count <= 0 ? 0 : PointProfileFlowmeter1.Points.Where(t => t.SetPoint >= 0).Count();
            PointProfileFlowmeter1.NegativeSetPointNumber = PointProfileFlowmeter1.Points == null || PointProfileFlowmeter1.Points.Count <= 0 ? 0 : PointProfileFlowmeter1.Points.Where(t => t.SetPoint <= 0).Count();
        }

        private void AutoDividRangeToolChangedFlowmeter1()
        {
            // Renumbers flowmeter 1 range rows "1", "2" and so on after a row is added or removed.
            int i = 1;
            foreach (var item in PointProfileFlowmeter1.AutoDividRangeInfos)
            {
                item.No = (i++).ToString();
            }
        }

        private void DelPointFlowmeter1()
        {
            // A null selection list deletes nothing. Otherwise this works like DelPoint2.
            var selectCount = PointProfileFlowmeter1.SelectedPoints == null ? 0 : PointProfileFlowmeter1.SelectedPoints.Count();
            var currentIndex = -1;
            for (int i = 0; i < selectCount; i++)
            {
                var p = PointProfileFlowmeter1.SelectedPoints[0];
                if (PointProfileFlowmeter1.SelectedPoints.Count == 1)
                    currentIndex = PointProfileFlowmeter1.Points.IndexOf(p);

                PointProfileFlowmeter1.Points.Remove(p);
            }

            var maxIndex = PointProfileFlowmeter1.Points.Count;
            // Unlike the outlet version, an emptied list leaves SelectedPoint unchanged because
            // maxIndex must be above 0.
            if (maxIndex > 0 && currentIndex >= 0)
            {
                PointProfileFlowmeter1.SelectedPoint = maxIndex == currentIndex ? PointProfileFlowmeter1.Points.LastOrDefault() : PointProfileFlowmeter1.Points[currentIndex];
            }
            UpdatePointsSequenceNumberFlowmeter1();
        }


        private void ClearPointFlowmeter1()
        {
            // Clears the flowmeter 1 list only on an explicit Yes.
            if (Cal2.Wpf.ModuleBase.ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE"), System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes)
            {
                PointProfileFlowmeter1.Points.Clear();
            }
        }

        private void InsertPointFlowmeter1()
        {
            // Inserts a copy of the selected flow point before it and selects the copy; nothing
            // happens without a selection.
            var index = PointProfileFlowmeter1.Points.IndexOf(PointProfileFlowmeter1.SelectedPoint);
            if (index == -1)
                return;

            var newPoint = (CalibrationPointInfo)PointProfileFlowmeter1.SelectedPoint.Clone();
            PointProfileFlowmeter1.Points.Insert(index, newPoint);
            PointProfileFlowmeter1.SelectedPoint = newPoint;
            UpdatePointsSequenceNumberFlowmeter1();
        }

        private void AddPointFlowmeter1()
        {
            CalibrationPointInfo newPoint = null;
            // A new row copies the last flow point. For an empty list it starts at 0 in the unit
            // of FlowRange1's lower bound, or with no unit when the range is missing or empty.
            if (PointProfileFlowmeter1.Points.Count > 0)
            {
                newPoint = (PointProfileFlowmeter1.Points.LastOrDefault().Clone()) as CalibrationPointInfo;
            }
            else
            {
                var unitName = string.Empty;
                var pressureRegulatorWithFlowmeterCalibrationProfile = _CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
                var range = pressureRegulatorWithFlowmeterCalibrationProfile?.FlowRange1;
                if (range != null && !range.IsEmpty())
                {
                    unitName = range.Lower.Unit.ToString() ?? string.Empty;
                }
                newPoint = new CalibrationPointInfo(0, unitName) { BindingSetPoint = "0" };
            }
            PointProfileFlowmeter1.Points.Add(newPoint);
            PointProfileFlowmeter1.SelectedPoint = newPoint;
            UpdatePointsSequenceNumberFlowmeter1();
        }

        private void SelectChangedFlowmeter1(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Keeps PointProfileFlowmeter1.SelectedPoints equal to the DataGrid selection reported
            // in e.Source.
            if (PointProfileFlowmeter1.SelectedPoints == null)
                PointProfileFlowmeter1.SelectedPoints = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
            else
                PointProfileFlowmeter1.SelectedPoints.Clear();
            foreach (var item in (e.Source as System.Windows.Controls.DataGrid).SelectedItems)
            {
                PointProfileFlowmeter1.SelectedPoints.Add((CalibrationPointInfo)item);
            }
        }

        public void UpdatePointsSequenceNumberFlowmeter1()
        {
            // Numbers the flowmeter 1 rows 1..n, or does nothing when there are none.
            if (PointProfileFlowmeter1 == null || PointProfileFlowmeter1.Points == null || PointProfileFlowmeter1.Points.Count == 0)
                return;
            var seqNum = 1;
            foreach (var p in PointProfileFlowmeter1.Points)
            {
                p.SequenceNumber = seqNum++;
                p.RaiseSequenceNumberPropertyChanged();
            }
        }

        private void OpenPointProfileHistoryPanelFlowmeter1(object obj)
        {
            OpenHistoryPanelFlowmeter1 = true;
        }

        /// <summary>
        /// Makes the picked flowmeter 1 history profile the edited one, which rebuilds its preview,
        /// and closes the panel in either case.
        /// </summary>
        public void SelectHistoryPointProfileFlowmeter1()
        {
            if (SelectedPointProfileFlowmeter1 != null)
                PointProfileFlowmeter1 = SelectedPointProfileFlowmeter1;

            OpenHistoryPanelFlowmeter1 = false;
        }


        private void CancelSelectHistoryPointProfileFlowmeter1(object obj)
        {
            OpenHistoryPanelFlowmeter1 = false;
        }

        public void SetPointNumberChangedFlowmeter1(object obj)
        {
            // obj must be an AutoDividRangeInfo. It is marked changed and the flowmeter 1 preview
            // is rebuilt.
            PointProfileFlowmeter1.SelectedInfo = obj as AutoDividRangeInfo;
            PointProfileFlowmeter1.SelectedInfo.SetPointNumberChanged(true);
            GetPointsFlowmeter1();
        }

        public void SaveAutoDividRangeToolsFlowmeter1()
        {
            // Replaces the flowmeter 1 points with clones of the preview and closes the panel.
            // Unlike the outlet save, no rated filter runs.
            PointProfileFlowmeter1.Points.Clear();
            foreach (var item in AutoDividPointsFlowmeter1)
            {
                PointProfileFlowmeter1.Points.Add(item.Clone() as CalibrationPointInfo);
            }
            OpenDividRangePanelFlowmeter1 = false;
        }

        private void CancelAutoDividRangeToolsFlowmeter1()
        {
            OpenDividRangePanelFlowmeter1 = false;
        }

        private void DelAutoDividRangeFlowmeter1()
        {
            // Needs at least two rows and a selected row, so the last flowmeter 1 row cannot be
            // removed.
            if (PointProfileFlowmeter1.AutoDividRangeInfos.Count <= 1 || PointProfileFlowmeter1.SelectedInfo == null)
                return;
            PointProfileFlowmeter1.AutoDividRangeInfos.Remove(PointProfileFlowmeter1.SelectedInfo);
            AutoDividRangeToolChangedFlowmeter1();
            GetPointsFlowmeter1();
        }

        private void AddAutoDividRangeFlowmeter1()
        {
            if (PointProfileFlowmeter1 == null || PointProfileFlowmeter1.AutoDividRangeInfos == null)
                return;
            // The first row spans FlowRange1 from lower to upper, using the same values as its
            // limits. It returns silently when the range is missing or empty.
            if (PointProfileFlowmeter1.AutoDividRangeInfos.Count == 0)
            {
                var pressureRegulatorWithFlowmeterCalibrationProfile = _CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
                var range = pressureRegulatorWithFlowmeterCalibrationProfile?.FlowRange1;
                if (range == null || range.IsEmpty())
                    return;
                var down = range.Lower.Value;
                var up = range.Upper.Value;
                var unitName = range.Lower.Unit.ToString() ?? string.Empty;
                PointProfileFlowmeter1.AutoDividRangeInfos.Add(new AutoDividRangeInfo(down, up, null, unitName, up, down, true));

            }
            else
            {
                // Further rows copy the bounds, unit and limits of the first row with no point
                // count. For example, a first row 0..100 gives another 0..100 row.
                var range = PointProfileFlowmeter1.AutoDividRangeInfos[0];
                PointProfileFlowmeter1.AutoDividRangeInfos.Add(new AutoDividRangeInfo(range.Down, range.Up, null, range.Unit, range.UpLimit, range.DownLimit, true));
            }
            AutoDividRangeToolChangedFlowmeter1();
            GetPointsFlowmeter1();
        }

        /// <summary>
        /// 初始化自动调校工具
        /// </summary>
        /// <param name="profile"></param>
        public void InitAutoDividRangeToolsFlowmeter1(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // Rebuilds the single flowmeter 1 range row from FlowRange1, which must be non-null.
            var pressureRegulatorWithFlowmeterCalibrationProfile = profile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
            if (pressureRegulatorWithFlowmeterCalibrationProfile == null)
            {
                return;
            }
            PointProfileFlowmeter1.AutoDividRangeInfos.Clear();

            // The point count is the number of non-negative stored FlowPoints1. Without stored
            // flow points it falls back to the outlet count SetPointNumber2.
            var pointNumByRange = pressureRegulatorWithFlowmeterCalibrationProfile.FlowPoints1 != null && pressureRegulatorWithFlowmeterCalibrationProfile.FlowPoints1.Count > 0 ? pressureRegulatorWithFlowmeterCalibrationProfile.FlowPoints1.Where(t => t.SetPoint >= 0).Count() : pressureRegulatorWithFlowmeterCalibrationProfile.SetPointNumber2;
            // The row starts at 0, not at the range's lower value, and keeps upper and lower as
            // its limits. For example, FlowRange1 2..50 with stored 0, 10 and 20 gives row 0..50
            // with 3 points.
            PointProfileFlowmeter1.AutoDividRangeInfos.Add(new AutoDividRangeInfo(0, pressureRegulatorWithFlowmeterCalibrationProfile.FlowRange1.Upper.Value, pointNumByRange, pressureRegulatorWithFlowmeterCalibrationProfile.FlowRange1.Unit.Display, pressureRegulatorWithFlowmeterCalibrationProfile.FlowRange1.Upper.Value, pressureRegulatorWithFlowmeterCalibrationProfile.FlowRange1.Lower.Value, true));
            AutoDividRangeToolChangedFlowmeter1();
        }

        private void GetPointsFlowmeter1()
        {
            // Expands the flowmeter 1 rows into the preview, dropping a point equal to the one
            // just added, numbers it 1..n, and then replaces it with the sequencing service's
            // result.
            AutoDividPointsFlowmeter1.Clear();
            foreach (var range in PointProfileFlowmeter1.AutoDividRangeInfos)
            {
                foreach (var point in range.Points)
                {
                    var lastData = AutoDividPointsFlowmeter1.LastOrDefault();
                    if (lastData != null && point.SetPoint == lastData.SetPoint) continue;
                    AutoDividPointsFlowmeter1.Add(point);
                }
            }
            UpdateBindingSetPoint(AutoDividPointsFlowmeter1);
            var seq = 1;
            foreach (var point in AutoDividPointsFlowmeter1)
            {
                point.SequenceNumber = seq++;
                point.RaiseSequenceNumberPropertyChanged();
            }
            AutoDividPointsFlowmeter1 = Cal2.Core.Services.SequencingService.SetCollectionSequence(AutoDividPointsFlowmeter1);
        }
        private void OpenAutoDividRangePanelFlowmeter1(object obj)
        {
            // Opens the flowmeter 1 range-tool panel; there is no combined fly-out flag for
            // flowmeters.
            OpenDividRangePanelFlowmeter1 = true;
        }

        private void OpenCommonPointsPanelFlowmeter1(object obj)
        {
            OpenCommonPointPanelFlowmeter1 = true;
        }
        private void DelHistoryPointProfileFlowmeter1()
        {
        }

        private void AddCommonPointFlowmeter1()
        {
            // Only opens the add dialog; the entered value is held in CommonPointsValueFlowmeter1.
            IsShowAddCommonPointDialogFlowmeter1 = true;

        }

        private void DiaAddCommonPointFlowmeter1()
        {
        }

        private void DelCommonPointFlowmeter1()
        {
        }

        private void SaveCommonPointsFlowmeter1()
        {
        }

 
        #endregion
        #endregion

        #region 流量计2
        #region Methord (流量计2)
        private void InitFlowmeter2PointProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // Fills the flowmeter 2 points like InitFlowmeter1PointProfile, with the preview first
            // and stored FlowPoints2 as the fallback. It also refreshes the binding text, numbers
            // the rows and rebuilds the preview.
            var profileFlowmeter = profile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
            IsSetAutoDividFlowmeter2Points = true;

            // A profile that is not a regulator profile leaves the flowmeter 2 list empty and
            // skips the steps below.
            if (profileFlowmeter == null) return;

            if (!IsSetAutoDividFlowmeter2Points)
            {
                foreach (var item in profileFlowmeter.FlowPoints2)
                {
                    PointProfileFlowmeter2.Points.Add(item.Clone() as CalibrationPointInfo);
                }
            }
            else
            {
                if (AutoDividPointsFlowmeter2 != null && AutoDividPointsFlowmeter2.Count > 0)
                {
                    foreach (var item in AutoDividPointsFlowmeter2)
                    {
                        PointProfileFlowmeter2.Points.Add(item.Clone() as CalibrationPointInfo);
                    }
                }
                else if (profileFlowmeter.FlowPoints2 != null)
                {
                    foreach (var item in profileFlowmeter.FlowPoints2)
                    {
                        PointProfileFlowmeter2.Points.Add(item.Clone() as CalibrationPointInfo);
                    }
                }
            }
            // Normalises the display text of the copied points and numbers them 1..n. The preview
            // is then rebuilt from the current range rows, which does not change the points just
            // copied.
            UpdateBindingSetPoint(PointProfileFlowmeter2.Points);
            UpdatePointsSequenceNumberFlowmeter2();
            GetPointsFlowmeter2();
        }

        private void GetRangeFlowmeter2(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // Copies FlowRange2 into the flowmeter 2 profile.
            var profileFlowmeter = profile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
            if (profileFlowmeter != null)
            {
                PointProfileFlowmeter2.FlowRange = profileFlowmeter.FlowRange2;
            }
        }

        public void UpdatePointsFlowmeter2()
        {
            // Same parsing as the other lists: 7-decimal rounding, NaN for unparseable text, and
            // zero counted as both positive and negative.
            foreach (var item in PointProfileFlowmeter2.Points)
            {
                double setPoint = 0;
                if (double.TryParse(item.BindingSetPoint, out setPoint))
                    item.SetPoint = Math.Round(setPoint, 7);
                else
                    item.SetPoint = double.NaN;
            }
            UpdateBindingSetPoint(PointProfileFlowmeter2.Points);

            PointProfileFlowmeter2.SetPointNumber = PointProfileFlowmeter2.Points == null || PointProfileFlowmeter2.Points.Count <= 0 ? 0 : PointProfileFlowmeter2.Points.Where(t => t.SetPoint >= 0).Count();
            PointProfileFlowmeter2.NegativeSetPointNumber = PointProfileFlowmeter2.Points == null || PointProfileFlowmeter2.Points.Count <= 0 ? 0 : PointProfileFlowmeter2.Points.Where(t => t.SetPoint <= 0).Count();
        }

        private void AutoDividRangeToolChangedFlowmeter2()
        {
            // Renumbers flowmeter 2 range rows after a change.
            int i = 1;
            foreach (var item in PointProfileFlowmeter2.AutoDividRangeInfos)
            {
                item.No = (i++).ToString();
            }
        }

        private void DelPointFlowmeter2()
        {
            // Works like DelPointFlowmeter1: a null selection list deletes nothing, and an emptied
            // list keeps the current SelectedPoint.
            var selectCount = PointProfileFlowmeter2.SelectedPoints == null ? 0 : PointProfileFlowmeter2.SelectedPoints.Count();
            var currentIndex = -1;
            for (int i = 0; i < selectCount; i++)
            {
                var p = PointProfileFlowmeter2.SelectedPoints[0];
                if (PointProfileFlowmeter2.SelectedPoints.Count == 1)
                    currentIndex = PointProfileFlowmeter2.Points.IndexOf(p);

                PointProfileFlowmeter2.Points.Remove(p);
            }

            var maxIndex = PointProfileFlowmeter2.Points.Count;
            if (maxIndex > 0 && currentIndex >= 0)
            {
                PointProfileFlowmeter2.SelectedPoint = maxIndex == currentIndex ? PointProfileFlowmeter2.Points.LastOrDefault() : PointProfileFlowmeter2.Points[currentIndex];
            }
            UpdatePointsSequenceNumberFlowmeter2();
        }


        private void ClearPointFlowmeter2()
        {
            // Clears the flowmeter 2 list only after a Yes answer.
            if (Cal2.Wpf.ModuleBase.ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE"), System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes)
            {
                PointProfileFlowmeter2.Points.Clear();
            }
        }

        private void InsertPointFlowmeter2()
        {
            // Inserts a copy of the selected flow point before it and selects the copy.
            var index = PointProfileFlowmeter2.Points.IndexOf(PointProfileFlowmeter2.SelectedPoint);
            if (index == -1)
                return;

            var newPoint = (CalibrationPointInfo)PointProfileFlowmeter2.SelectedPoint.Clone();
            PointProfileFlowmeter2.Points.Insert(index, newPoint);
            PointProfileFlowmeter2.SelectedPoint = newPoint;
            UpdatePointsSequenceNumberFlowmeter2();
        }

        private void AddPointFlowmeter2()
        {
            CalibrationPointInfo newPoint = null;
            // A new row copies the last point; an empty list starts at 0 in the unit of
            // FlowRange2's lower bound, if that range is present and not empty.
            if (PointProfileFlowmeter2.Points.Count > 0)
            {
                newPoint = (PointProfileFlowmeter2.Points.LastOrDefault().Clone()) as CalibrationPointInfo;
            }
            else
            {
                var unitName = string.Empty;
                var pressureRegulatorWithFlowmeterCalibrationProfile = _CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
                var range = pressureRegulatorWithFlowmeterCalibrationProfile?.FlowRange2;
                if (range != null && !range.IsEmpty())
                {
                    unitName = range.Lower.Unit.ToString() ?? string.Empty;
                }
                newPoint = new CalibrationPointInfo(0, unitName) { BindingSetPoint = "0" };
            }
            PointProfileFlowmeter2.Points.Add(newPoint);
            PointProfileFlowmeter2.SelectedPoint = newPoint;
            UpdatePointsSequenceNumberFlowmeter2();
        }

        private void SelectChangedFlowmeter2(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Mirrors the flowmeter 2 grid selection into SelectedPoints; e.Source must be a
            // DataGrid.
            if (PointProfileFlowmeter2.SelectedPoints == null)
                PointProfileFlowmeter2.SelectedPoints = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
            else
                PointProfileFlowmeter2.SelectedPoints.Clear();
            foreach (var item in (e.Source as System.Windows.Controls.DataGrid).SelectedItems)
            {
                PointProfileFlowmeter2.SelectedPoints.Add((CalibrationPointInfo)item);
            }
        }

        public void UpdatePointsSequenceNumberFlowmeter2()
        {
            // Numbers the flowmeter 2 rows 1..n, or does nothing when there are none.
            if (PointProfileFlowmeter2 == null || PointProfileFlowmeter2.Points == null || PointProfileFlowmeter2.Points.Count == 0)
                return;
            var seqNum = 1;
            foreach (var p in PointProfileFlowmeter2.Points)
            {
                p.SequenceNumber = seqNum++;
                p.RaiseSequenceNumberPropertyChanged();
            }
        }

        private void OpenPointProfileHistoryPanelFlowmeter2(object obj)
        {
            OpenHistoryPanelFlowmeter2 = true;
        }

        /// <summary>
        /// Makes the picked flowmeter 2 history profile the edited one and closes the panel.
        /// </summary>
        public void SelectHistoryPointProfileFlowmeter2()
        {
            if (SelectedPointProfileFlowmeter2 != null)
                PointProfileFlowmeter2 = SelectedPointProfileFlowmeter2;

            OpenHistoryPanelFlowmeter2 = false;
        }


        private void CancelSelectHistoryPointProfileFlowmeter2(object obj)
        {
            OpenHistoryPanelFlowmeter2 = false;
        }

        public void SetPointNumberChangedFlowmeter2(object obj)
        {
            // obj must be an AutoDividRangeInfo. It is marked changed and the flowmeter 2 preview
            // is rebuilt.
            PointProfileFlowmeter2.SelectedInfo = obj as AutoDividRangeInfo;
            PointProfileFlowmeter2.SelectedInfo.SetPointNumberChanged(true);
            GetPointsFlowmeter2();
        }

        public void SaveAutoDividRangeToolsFlowmeter2()
        {
            // Replaces the flowmeter 2 points with clones of the preview and closes the panel,
            // without a rated filter.
            PointProfileFlowmeter2.Points.Clear();
            foreach (var item in AutoDividPointsFlowmeter2)
            {
                PointProfileFlowmeter2.Points.Add(item.Clone() as CalibrationPointInfo);
            }
            OpenDividRangePanelFlowmeter2 = false;
        }

        private void CancelAutoDividRangeToolsFlowmeter2()
        {
            OpenDividRangePanelFlowmeter2 = false;
        }

        private void DelHistoryPointProfileFlowmeter2()
        {
        }

        private void AddAutoDividRangeFlowmeter2()
        {
            if (PointProfileFlowmeter2 == null || PointProfileFlowmeter2.AutoDividRangeInfos == null)
                return;
            // The first row spans FlowRange2; further rows copy the first row. It returns without
            // change when the range is missing or empty.
            if (PointProfileFlowmeter2.AutoDividRangeInfos.Count == 0)
            {
                var pressureRegulatorWithFlowmeterCalibrationProfile = _CalibrationProfile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
                var range = pressureRegulatorWithFlowmeterCalibrationProfile?.FlowRange2;
                if (range == null || range.IsEmpty())
                    return;
                var down = range.Lower.Value;
                var up = range.Upper.Value;
                var unitName = range.Lower.Unit.ToString() ?? string.Empty;
                PointProfileFlowmeter2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(down, up, null, unitName, up, down, true));
            }
            else
            {
                var range = PointProfileFlowmeter2.AutoDividRangeInfos[0];
                PointProfileFlowmeter2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(range.Down, range.Up, null, range.Unit, range.UpLimit, range.DownLimit, true));
            }
            AutoDividRangeToolChangedFlowmeter2();
            GetPointsFlowmeter2();
        }

        /// <summary>
        /// 初始化自动调校工具
        /// </summary>
        /// <param name="profile"></param>
        public void InitAutoDividRangeToolsFlowmeter2(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // Rebuilds the single flowmeter 2 row from FlowRange2, which must be non-null.
            var pressureRegulatorWithFlowmeterCalibrationProfile = profile as Cal2.DomainModel.Calibration.Profiles.PressureRegulatorWithFlowmeterCalibrationProfile;
            if (pressureRegulatorWithFlowmeterCalibrationProfile == null)
            {
                return;
            }
            PointProfileFlowmeter2.AutoDividRangeInfos.Clear();

            // Counts non-negative stored FlowPoints2, falling back to the outlet count
            // SetPointNumber2. The row runs from 0 to the upper value with upper and lower as
            // limits.
            var pointNumByRange = pressureRegulatorWithFlowmeterCalibrationProfile.FlowPoints2 != null && pressureRegulatorWithFlowmeterCalibrationProfile.FlowPoints2.Count > 0 ? pressureRegulatorWithFlowmeterCalibrationProfile.FlowPoints2.Where(t => t.SetPoint >= 0).Count() : pressureRegulatorWithFlowmeterCalibrationProfile.SetPointNumber2;
            PointProfileFlowmeter2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(0, pressureRegulatorWithFlowmeterCalibrationProfile.FlowRange2.Upper.Value, pointNumByRange, pressureRegulatorWithFlowmeterCalibrationProfile.FlowRange2.Unit.Display, pressureRegulatorWithFlowmeterCalibrationProfile.FlowRange2.Upper.Value, pressureRegulatorWithFlowmeterCalibrationProfile.FlowRange2.Lower.Value, true));
            AutoDividRangeToolChangedFlowmeter2();
        }

        private void GetPointsFlowmeter2()
        {
            // Expands the flowmeter 2 rows into the preview, dropping a point equal to the one
            // just added. Unlike the other lists it does no 1..n numbering before the sequencing
            // service call.
            AutoDividPointsFlowmeter2.Clear();
            foreach (var range in PointProfileFlowmeter2.AutoDividRangeInfos)
            {
                foreach (var point in range.Points)
                {
                    var lastData = AutoDividPointsFlowmeter2.LastOrDefault();
                    if (lastData != null && point.SetPoint == lastData.SetPoint) continue;
                    AutoDividPointsFlowmeter2.Add(point);
                }
            }
            UpdateBindingSetPoint(AutoDividPointsFlowmeter2);
            AutoDividPointsFlowmeter2 = Cal2.Core.Services.SequencingService.SetCollectionSequence(AutoDividPointsFlowmeter2);
        }
        private void OpenAutoDividRangePanelFlowmeter2(object obj)
        {
            OpenDividRangePanelFlowmeter2 = true;
        }

        private void OpenCommonPointsPanelFlowmeter2(object obj)
        {
            OpenCommonPointPanelFlowmeter2 = true;
        }

        private void DelAutoDividRangeFlowmeter2()
        {
            // Keeps at least one flowmeter 2 row and needs a selected row before removing it,
            // renumbering and rebuilding the preview.
            if (PointProfileFlowmeter2.AutoDividRangeInfos.Count <= 1 || PointProfileFlowmeter2.SelectedInfo == null)
                return;
            PointProfileFlowmeter2.AutoDividRangeInfos.Remove(PointProfileFlowmeter2.SelectedInfo);
            AutoDividRangeToolChangedFlowmeter2();
            GetPointsFlowmeter2();
        }

        private void AddCommonPointFlowmeter2()
        {
            // Only opens the flowmeter 2 add dialog; the typed value is kept in
            // CommonPointsValueFlowmeter2.
            IsShowAddCommonPointDialogFlowmeter2 = true;

        }

        private void DiaAddCommonPointFlowmeter2()
        {
        }

        private void DelCommonPointFlowmeter2()
        {
        }

        private void SaveCommonPointsFlowmeter2()
        {
        }

        #endregion
        #endregion

    }
}
