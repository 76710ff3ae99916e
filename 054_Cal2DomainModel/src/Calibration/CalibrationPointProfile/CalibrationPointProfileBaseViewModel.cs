/*
 * Edits the list of calibration set points for a calibration profile, either by hand (add, insert,
 * delete, clear) or by generating them from automatic division ranges. The constructor that takes
 * a profile runs a fixed sequence: pick the sort order from the unit-under-test type, share the
 * pressure range, build division ranges from the profile's point counts, generate preview points,
 * then fill PointProfile.Points. Generated points stay in AutoDividPoints until
 * SaveAutoDividRangeTools copies them into PointProfile.Points. Three panel flags drive one
 * IsFlyOutOpen flag through SetFlyOutState, and the commands built in InitCommand route UI actions
 * into these methods, some gated by the Can* properties.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.CalibrationPointProfile
{
    public class CalibrationPointProfileBaseViewModel : ViewModel
    {
        /// <summary>
        /// The history entry the user has highlighted; it replaces PointProfile only when
        /// SelectHistoryPointProfile runs.
        /// </summary>
        private CalibrationPointProfileBase _SelectedPointProfile;
        /// <summary>
        /// Profiles offered in the history panel; the collection starts empty and this class never
        /// adds to it.
        /// </summary>
        public ObservableCollection<CalibrationPointProfileBase> CalibrationPointProfiles
        {
            get { return _CalibrationPointProfiles; }
            set
            {
                SetPropertyValue(ref _CalibrationPointProfiles, value,
                    () => CalibrationPointProfiles);
            }
        }

        public CalibrationPointProfileBase SelectedPointProfile
        {
            get { return _SelectedPointProfile; }
            set
            {
                SetPropertyValue(ref _SelectedPointProfile, value,
                    () => SelectedPointProfile);
            }
        }
        /// <summary>
        /// The setter calls GetPoints after storing the value, so switching profiles regenerates
        /// AutoDividPoints from the new profile's ranges; GetPoints reads AutoDividRangeInfos, so
        /// the new value is expected to be non-null.
        /// </summary>
        public virtual CalibrationPointProfileBase PointProfile
        {
            get { return _PointProfile; }
            set
            {
                SetPropertyValue(ref _PointProfile, value,
                    () => PointProfile);
                GetPoints();
            }
        }
        /// <summary>
        /// Preview of the points generated from the division ranges; GetPoints replaces the whole
        /// collection on each run, so a reference held from an earlier read does not see later
        /// previews.
        /// </summary>
        public ObservableCollection<CalibrationPointInfo> AutoDividPoints
        {
            get { return _AutoDividPoints; }
            set
            {
                SetPropertyValue(ref _AutoDividPoints, value,
                    () => AutoDividPoints);
            }
        }

        private bool _OpenHistoryPanel;
        /// <summary>
        /// Each of the three panel setters calls SetFlyOutState after storing its flag, so
        /// IsFlyOutOpen follows whichever panels are open.
        /// </summary>
        public bool OpenHistoryPanel
        {
            get { return _OpenHistoryPanel; }
            set
            {
                SetPropertyValue(ref _OpenHistoryPanel, value,
                    () => OpenHistoryPanel);
                SetFlyOutState();
            }
        }

        private bool _OpenDividRangePanel;
        public bool OpenDividRangePanel
        {
            get { return _OpenDividRangePanel; }
            set
            {
                SetPropertyValue(ref _OpenDividRangePanel, value,
                    () => OpenDividRangePanel);
                SetFlyOutState();
            }
        }

        private bool _OpenCommonPointPanel;
        public bool OpenCommonPointPanel
        {
            get { return _OpenCommonPointPanel; }
            set
            {
                SetPropertyValue(ref _OpenCommonPointPanel, value,
                    () => OpenCommonPointPanel);
                SetFlyOutState();
            }
        }

        private bool _IsFlyOutOpen;
        /// <summary>
        /// Normally derived by SetFlyOutState; a direct assignment holds only until the next panel
        /// flag changes.
        /// </summary>
        public bool IsFlyOutOpen
        {
            get
            {
                return _IsFlyOutOpen;
            }
            set
            {
                SetPropertyValue(ref _IsFlyOutOpen, value,
                    () => IsFlyOutOpen);
            }
        }

        private bool _IsShowCommonPointMark;
        public bool IsShowCommonPointMark
        {
            get { return _IsShowCommonPointMark; }
            set
            {
                SetPropertyValue(ref _IsShowCommonPointMark, value,
                    () => IsShowCommonPointMark);
            }
        }

        /// <summary>
        /// Requires at least two ranges, so the last remaining range cannot be removed;
        /// DelAutoDividRange repeats the count check.
        /// </summary>
        public virtual bool CanDelAutoDividRange
        {
            get
            {
                return PointProfile != null && PointProfile.SelectedInfo != null && PointProfile.AutoDividRangeInfos.Count > 1;
            }
        }

        /// <summary>
        /// Checks the single SelectedPoint even though DelPoint works from SelectedPoints.
        /// </summary>
        public virtual bool CanInsetOrDelPoint
        {
            get
            {
                return PointProfile != null && PointProfile.Points != null && PointProfile.SelectedPoint != null;
            }
        }

        public virtual bool CanClearPoint
        {
            get
            {
                return PointProfile != null && PointProfile.Points != null && PointProfile.Points.Count > 0;
            }
        }

        public virtual bool CanOperateHistory
        {
            get
            {
                return SelectedPointProfile != null;
            }
        }

        /// <summary>
        /// Set only by ToSortCalibrationPoints; SortPoints reorders only while this is true.
        /// </summary>
        public bool NeedDescOrder { get; set; }

        private ListSortDirection _SortDirection = ListSortDirection.Ascending;
        public ListSortDirection SortDirection
        {
            get { return _SortDirection; }
            set
            {
                SetPropertyValue(ref _SortDirection, value,
                    () => SortDirection);
            }
        }

        /// <summary>
        /// Set by InitPointProfilePoints; false means the profile's own points were copied as they
        /// are.
        /// </summary>
        public bool IsSetAutoDividPoints { get; set; }

        /// <summary>
        /// The profile passed to the constructor; stays null when the parameterless constructor is
        /// used.
        /// </summary>
        protected CalibrationProfileBase _CalibrationProfile = null;

        public IDelegateCommand OpenPointProfileHistoryPanelCommand { get; private set; }//open point profile history panel
        public IDelegateCommand OpenAutoDividRangePanelCommand { get; private set; }//open auto divid range panel
        public IDelegateCommand AddPointCommand { get; private set; }
        public IDelegateCommand InsertPointCommand { get; private set; }
        public IDelegateCommand DelPointCommand { get; private set; }
        public IDelegateCommand ClearPointCommand { get; private set; }
        public IDelegateCommand SelectChangedCommand { get; private set; }//selected point range changed
        public IDelegateCommand AddAutoDividRangeCommand { get; private set; }
        public IDelegateCommand DelAutoDividRangeCommand { get; private set; }
        public IDelegateCommand SaveAutoDividRangeToolsCommand { get; private set; }
        public IDelegateCommand CancelAutoDividRangeToolsCommand { get; private set; }
        public IDelegateCommand SetPointNumberChangedCommand { get; private set; }
        public IDelegateCommand SelectHistoryPointProfileCommand { get; private set; }//select history point profile
        public IDelegateCommand CancelSelectHistoryPointProCommand { get; private set; }//cancel select history point profile
        /// <summary>
        /// The command parameter is ignored; raising the flag also opens the fly-out.
        /// </summary>
        public void OpenAutoDividRangePanel(Object obj)
        {
            OpenDividRangePanel = true;
        }

        /// <summary>
        /// Expects obj to be the range row whose point count was edited; it becomes SelectedInfo,
        /// is flagged as changed, and the preview is rebuilt from all ranges.
        /// </summary>
        public void SetPointNumberChanged(object obj)
        {
            PointProfile.SelectedInfo = obj as AutoDividRangeInfo;
            PointProfile.SelectedInfo.SetPointNumberChanged(true);
            GetPoints();
        }

        /// <summary>
        /// Replaces every current point with a clone of the preview. Cloning matters because
        /// GetPoints adds the ranges' own point objects, so without it later range edits would
        /// reach the saved points.
        /// </summary>
        public virtual void SaveAutoDividRangeTools()
        {
            PointProfile.Points.Clear();
            foreach (CalibrationPointInfo info in AutoDividPoints)
            {
                PointProfile.Points.Add(info.Clone() as CalibrationPointInfo);
            }
            OpenDividRangePanel = false;
        }

        /// <summary>
        /// Only closes the panel; range edits and the preview stay as they are, and
        /// PointProfile.Points is untouched.
        /// </summary>
        private void CancelAutoDividRangeTools()
        {
            OpenDividRangePanel = false;
        }

        /// <summary>
        /// Keeps at least one range. After removing SelectedInfo, ranges are renumbered and the
        /// preview is rebuilt; if SelectedInfo is not in the collection, Remove does nothing but
        /// both steps still run.
        /// </summary>
        public void DelAutoDividRange()
        {
            if (PointProfile.AutoDividRangeInfos.Count == 1)
            {
                return;
            }
            else
            {
                PointProfile.AutoDividRangeInfos.Remove(PointProfile.SelectedInfo);
                AutoDividRangeToolChanged();
                GetPoints();
            }
        }

        /// <summary>
        /// The new range spans the whole profile range from Down to Up, with null where
        /// InitAutoDividRangeTools passes a point count.
        /// </summary>
        public virtual void AddAutoDividRange()
        {
            PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(PointProfile.Range.Down.P, PointProfile.Range.Up.P, null, PointProfile.Range.Unit.Name, PointProfile.Range.Up.P, PointProfile.Range.Down.P, true));
            AutoDividRangeToolChanged();
            GetPoints();
        }

        /// <summary>
        /// Only pressure profiles are handled; any other profile leaves the existing ranges
        /// untouched. Counts come from the existing points when there are any, otherwise from the
        /// profile's SetPointNumber and NegativeSetPointNumber. Zero is counted on both sides:
        /// points {-10, 0, 10, 20} give 3 non-negative and 2 non-positive.
        /// </summary>
        public virtual void InitAutoDividRangeTools(CalibrationProfileBase profile)
        {
            var pro = profile as PressureCalibrationProfile;
            if (pro == null)
            {
                return;
            }
            PointProfile.AutoDividRangeInfos.Clear();
            var setPointNumberOfPos = pro.Points != null && pro.Points.Count > 0 ? pro.Points.Where(t => t.SetPoint >= 0).Count() : pro.SetPointNumber;
            var setPointNumberOfNeg = pro.Points != null && pro.Points.Count > 0 ? pro.Points.Where(t => t.SetPoint <= 0).Count() : pro.NegativeSetPointNumber;
            // When the existing points give at most one non-negative point but the profile asks
            // for more than one, the profile's number wins; a lone point {0} with SetPointNumber 5
            // yields 5.
            if (pro.Range != null && pro.Range.RangeType != PressureRangeType.Negative && setPointNumberOfPos <= 1 && pro.SetPointNumber > 1)
            {
                setPointNumberOfPos = pro.SetPointNumber;
            }
            // Transmitter profiles get a single range over the whole span. For a Both range the
            // two counts are added and one is taken off when a zero point exists, since zero was
            // counted on both sides: {-10, 0, 10, 20} gives 3 + 2 − 1 = 4.
            if (profile is PressureTransmitterCalibrationProfile)
            {
                if (pro.Range.RangeType == PressureRangeType.Negative) setPointNumberOfPos = setPointNumberOfNeg;
                if (pro.Range.RangeType == PressureRangeType.Both)
                {
                    setPointNumberOfPos += setPointNumberOfNeg;
                    setPointNumberOfPos = pro.Points != null && pro.Points.Any(t => t.SetPoint == 0) ? --setPointNumberOfPos : setPointNumberOfPos;
                }
                PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(pro.Range.Down.P, pro.Range.Up.P, setPointNumberOfPos, pro.Range.Unit.Name, pro.Range.Up.P, pro.Range.Down.P, true));
            }
            else if (pro.Range != null)
            {
                // Non-transmitter Both ranges are split at zero into Down..0 with the negative
                // count and 0..Up with the positive count; GetPoints later drops the second zero
                // because it directly follows the first.
                if (pro.Range.RangeType == PressureRangeType.Both)
                {
                    PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(pro.Range.Down.P, 0, setPointNumberOfNeg, pro.Range.Unit.Name, pro.Range.Up.P, pro.Range.Down.P, true));
                    PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(0, pro.Range.Up.P, setPointNumberOfPos, pro.Range.Unit.Name, pro.Range.Up.P, pro.Range.Down.P, true));
                }
                else if (pro.Range.RangeType == PressureRangeType.Positive)
                    PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(pro.Range.Down.P, pro.Range.Up.P, setPointNumberOfPos, pro.Range.Unit.Name, pro.Range.Up.P, pro.Range.Down.P, true));
                else if (pro.Range.RangeType == PressureRangeType.Negative)
                    PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(pro.Range.Down.P, pro.Range.Up.P, setPointNumberOfNeg, pro.Range.Unit.Name, pro.Range.Up.P, pro.Range.Down.P, true));
            }
            // Number the ranges in the order they were added.
            AutoDividRangeToolChanged();
        }
        /// <summary>
        /// Writes 1, 2, 3… as strings into No in collection order; call it after any add or remove
        /// so the labels stay contiguous.
        /// </summary>
        public void AutoDividRangeToolChanged()
        {
            int sequence = 1;
            foreach (AutoDividRangeInfo info in PointProfile.AutoDividRangeInfos)
            {
                info.No = (sequence++).ToString();
            }
        }

        /// <summary>
        /// Concatenates each range's points in range order, comparing each only with the point
        /// added just before it, so a repeat is dropped only when adjacent. Ranges [-10, -5, 0] and
        /// [0, 5, 10] give -10, -5, 0, 5, 10. The display text is aligned before the collection
        /// from SequencingService replaces AutoDividPoints through the property setter.
        /// </summary>
        public virtual void GetPoints()
        {
            AutoDividPoints.Clear();
            foreach (AutoDividRangeInfo info in PointProfile.AutoDividRangeInfos)
            {
                foreach (CalibrationPointInfo point in info.Points)
                {
                    //skip a point whose set point repeats the one added last
                    CalibrationPointInfo checkAddedPoint = AutoDividPoints.LastOrDefault();
                    if (checkAddedPoint != null && point.SetPoint == checkAddedPoint.SetPoint)
                    {
                        continue;
                    }
                    AutoDividPoints.Add(point);
                }
            }
            UpdateBindingSetPoint(AutoDividPoints);
            AutoDividPoints = SequencingService.SetCollectionSequence(AutoDividPoints);
        }

        /// <summary>
        /// The count is read once before the loop, and each pass removes the element at
        /// SelectedPoints[0]. An index is recorded only on a pass where SelectedPoints holds
        /// exactly one item, so with a single selection it is that point's former position.
        /// </summary>
        public virtual void DelPoint()
        {
            int count = PointProfile.SelectedPoints.Count();
            int selectIndex = -1;
            for (int i = 0; i < count; ++i)
            {
                CalibrationPointInfo pointSet = PointProfile.SelectedPoints[0];
                int selectCount = PointProfile.SelectedPoints.Count;
                if (selectCount == 1)
                    selectIndex = PointProfile.Points.IndexOf(pointSet);
                PointProfile.Points.Remove(pointSet);
            }
            // Reselect near the deleted point: with A, B, C, deleting C (index 2, two left)
            // selects the new last item B, while deleting A selects B, which moved to index 0; if
            // nothing is left, LastOrDefault gives null.
            int pointCount = PointProfile.Points.Count;
            if (pointCount >= 0 && selectIndex >= 0)
            {
                if (pointCount == selectIndex)
                    PointProfile.SelectedPoint = PointProfile.Points.LastOrDefault();
                else
                    PointProfile.SelectedPoint = PointProfile.Points[selectIndex];
            }
            UpdatePointsSequenceNumber();
        }

        /// <summary>
        /// Asks for confirmation with No as the default button; only Yes clears. The messages come
        /// from localization keys.
        /// </summary>
        public virtual void ClearPoint()
        {
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                                              LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE"),
                                              MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                PointProfile.Points.Clear();
            }
        }

        /// <summary>
        /// A clone of the selected point goes in at the selected point's index, so the original
        /// moves down one row and the copy becomes selected; -1 means SelectedPoint is not in the
        /// list.
        /// </summary>
        public virtual void InsertPoint()
        {
            int index = PointProfile.Points.IndexOf(PointProfile.SelectedPoint);
            if (index == -1)
            {
                return;
            }
            var pointSet = PointProfile.SelectedPoint.Clone() as CalibrationPointInfo;
            PointProfile.Points.Insert(index, pointSet);
            PointProfile.SelectedPoint = pointSet;
            UpdatePointsSequenceNumber();
        }

        /// <summary>
        /// Copies the last point, repeating its set point and unit. With no points it creates a 0
        /// point whose unit comes from InputSignalUnit when the profile is a
        /// Pro_CalibrationPointProfileBase, then from the range's unit, and is otherwise empty.
        /// </summary>
        public virtual void AddPoint()
        {
            CalibrationPointInfo pointSet = null;
            if (PointProfile.Points.Count > 0)
                pointSet = PointProfile.Points.LastOrDefault().Clone() as CalibrationPointInfo;
            else
            {
                var unit = "";
                if (PointProfile is Pro_CalibrationPointProfileBase)
                {
                    unit = (PointProfile as Pro_CalibrationPointProfileBase).InputSignalUnit;
                }
                if (string.IsNullOrEmpty(unit))
                {
                    if (PointProfile.Range.Unit != null)
                    {
                        unit = PointProfile.Range.Unit.Name;
                    }
                }
                pointSet = new CalibrationPointInfo(0, unit);
                // Give the new point its text form so the grid shows 0, as UpdateBindingSetPoint
                // is not run here.
                pointSet.BindingSetPoint = pointSet.SetPoint.ToString();
            }
            PointProfile.Points.Add(pointSet);
            PointProfile.SelectedPoint = pointSet;
            UpdatePointsSequenceNumber();
        }

        /// <summary>
        /// Mirrors the grid's SelectedItems into SelectedPoints, creating the collection on first
        /// use; the event source is expected to be a DataGrid.
        /// </summary>
        private void SelectChanged(SelectionChangedEventArgs e)
        {
            if (PointProfile.SelectedPoints == null)
                PointProfile.SelectedPoints = new ObservableCollection<CalibrationPointInfo>();
            else
                PointProfile.SelectedPoints.Clear();
            foreach (var pointSet in (e.Source as DataGrid).SelectedItems)
            {
                PointProfile.SelectedPoints.Add((CalibrationPointInfo)pointSet);
            }
        }

        /// <summary>
        /// Numbers points from 1 in list order and raises the change on each one, so the grid shows
        /// new positions after insert, add or delete.
        /// </summary>
        public void UpdatePointsSequenceNumber()
        {
            if (PointProfile == null || PointProfile.Points == null
                || PointProfile.Points.Count == 0)
            {
                return;
            }
            int sequenceNumber = 1;
            foreach (CalibrationPointInfo item in PointProfile.Points)
            {
                item.SequenceNumber = sequenceNumber++;
                item.RaiseSequenceNumberPropertyChanged();
            }
        }

        /// <summary>
        /// The command parameter is ignored.
        /// </summary>
        public void OpenPointProfileHistoryPanel(object obj)
        {
            OpenHistoryPanel = true;
        }

        /// <summary>
        /// Assigning PointProfile triggers GetPoints; the history entry is used by reference, not
        /// cloned. The panel closes whether or not anything was selected.
        /// </summary>
        public void SelectHistoryPointProfile()
        {
            if (SelectedPointProfile != null)
                PointProfile = SelectedPointProfile;
            OpenHistoryPanel = false;
        }

        /// <summary>
        /// Closes the panel and leaves PointProfile as it was.
        /// </summary>
        private void CancelSelectHistoryPointProfile(object obj)
        {
            OpenHistoryPanel = false;
        }

        #region constructor

        /// <summary>
        /// These start non-null so the constructors and GetPoints can use them at once.
        /// </summary>
        private ObservableCollection<CalibrationPointProfileBase> _CalibrationPointProfiles = new ObservableCollection<CalibrationPointProfileBase>();
        private CalibrationPointProfileBase _PointProfile = new CalibrationPointProfileBase();
        private ObservableCollection<CalibrationPointInfo> _AutoDividPoints = new ObservableCollection<CalibrationPointInfo>();
        /// <summary>
        /// Only wires the commands; PointProfile is the empty default instance.
        /// </summary>
        public CalibrationPointProfileBaseViewModel()
        {
            InitCommand();
        }

        /// <summary>
        /// The order matters: GetRange must set PointProfile.Range before InitPointProfilePoints
        /// compares against it, and ranges must exist before GetPoints builds the preview that
        /// InitPointProfilePoints may copy. The profile must be non-null because
        /// ToSortCalibrationPoints reads it directly.
        /// </summary>
        public CalibrationPointProfileBaseViewModel(CalibrationProfileBase profile)
            : this()
        {
            _CalibrationProfile = profile;
            ToSortCalibrationPoints(profile);
            GetRange(profile);
            InitAutoDividRangeTools(profile);
            GetPoints();
            InitPointProfilePoints(profile);
        }

        /// <summary>
        /// Commands with a predicate are enabled only while the matching Can* property is true.
        /// </summary>
        public virtual void InitCommand()
        {
            OpenPointProfileHistoryPanelCommand = new DelegateCommand(OpenPointProfileHistoryPanel);
            OpenAutoDividRangePanelCommand = new DelegateCommand(OpenAutoDividRangePanel);
            AddPointCommand = new DelegateCommand(AddPoint);
            InsertPointCommand = new DelegateCommand(InsertPoint, () => CanInsetOrDelPoint);
            DelPointCommand = new DelegateCommand(DelPoint, () => CanInsetOrDelPoint);
            ClearPointCommand = new DelegateCommand(ClearPoint, () => CanClearPoint);
            SelectChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(SelectChanged);
            AddAutoDividRangeCommand = new DelegateCommand(AddAutoDividRange);
            DelAutoDividRangeCommand = new DelegateCommand(DelAutoDividRange, () => CanDelAutoDividRange);
            SaveAutoDividRangeToolsCommand = new DelegateCommand(SaveAutoDividRangeTools);
            CancelAutoDividRangeToolsCommand = new DelegateCommand(CancelAutoDividRangeTools);
            SetPointNumberChangedCommand = new DelegateCommand(SetPointNumberChanged);
            SelectHistoryPointProfileCommand = new DelegateCommand(SelectHistoryPointProfile, () => CanOperateHistory);
            CancelSelectHistoryPointProCommand = new DelegateCommand(CancelSelectHistoryPointProfile);
        }

        /// <summary>
        /// Chooses where the points come from. The span of the profile's points (lowest to highest
        /// set point, both using the lowest point's unit) is compared with PointProfile.Range by
        /// ==; on a match the profile's points are copied as they are. Otherwise the preview is
        /// copied if it has any points, else the profile's points. Every point is cloned and
        /// appended, not replaced.
        /// </summary>
        public virtual void InitPointProfilePoints(CalibrationProfileBase profile)
        {
            PressureRange profilePointsRange = null;
            IsSetAutoDividPoints = true;
            if (profile!=null&& profile.Points != null && profile.Points.Count > 0)
            {
                Pressure down = new Pressure(profile.Points.OrderBy(t => t.SetPoint).FirstOrDefault().SetPoint, profile.Points.OrderBy(t => t.SetPoint).FirstOrDefault().Unit);
                Pressure up = new Pressure(profile.Points.OrderByDescending(t => t.SetPoint).FirstOrDefault().SetPoint, profile.Points.OrderBy(t => t.SetPoint).FirstOrDefault().Unit);
                profilePointsRange =  new PressureRange(down, up);
                if (PointProfile.Range != null && PointProfile.Range == profilePointsRange)
                {
                    IsSetAutoDividPoints = false;
                }
            }
            // IsSetAutoDividPoints can only be false after the profile and its points were checked
            // above.
            if (!IsSetAutoDividPoints)
            {
                foreach (CalibrationPointInfo pointSet in profile.Points)
                {
                    PointProfile.Points.Add(pointSet.Clone() as CalibrationPointInfo);
                }
            }
            else if (AutoDividPoints != null && AutoDividPoints.Count > 0)
            {
                foreach (CalibrationPointInfo pointSet in AutoDividPoints)
                {
                    PointProfile.Points.Add(pointSet.Clone() as CalibrationPointInfo);
                }
            }
            else if (profile.Points != null)
            {
                foreach (CalibrationPointInfo pointSet in profile.Points)
                {
                    PointProfile.Points.Add(pointSet.Clone() as CalibrationPointInfo);
                }
            }
        }

        /// <summary>
        /// Descending order is chosen for the four listed instrument types. For any other type
        /// NeedDescOrder is reset to false but SortDirection keeps its previous value.
        /// </summary>
        public void ToSortCalibrationPoints(CalibrationProfileBase profile)
        {
            NeedDescOrder = false;
            if (profile.UUTConfiguration != null && profile.UUTConfiguration.CurrentUUTType != null)
            {
                switch (profile.UUTConfiguration.CurrentUUTType.UUTTypeID)
                {
                    case UUTTypeConstant.P_SPHYGMOMANOMETER:
                    case UUTTypeConstant.P_PRESSURE_REGULATOR:
                        NeedDescOrder = true;
                        SortDirection = ListSortDirection.Descending;
                        break;
                    case UUTTypeConstant.P_DIGITAL_BAROMETER:
                    case UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR:
                        NeedDescOrder = true;
                        SortDirection = ListSortDirection.Descending;
                        break;
                }
            }
        }

        /// <summary>
        /// Shares the profile's range object rather than copying it.
        /// </summary>
        public virtual void GetRange(CalibrationProfileBase profile)
        {
            var pro = profile as PressureCalibrationProfile;
            if (pro != null)
            {
                PointProfile.Range = pro.Range;
            }
        }

        /// <summary>
        /// Returns a new collection when reordering and the same instance otherwise. Sequence
        /// numbers start at 1 in the resulting order either way.
        /// </summary>
        public ObservableCollection<CalibrationPointInfo> SortPoints(ObservableCollection<CalibrationPointInfo> points)
        {
            if (points == null) return null;

            if (NeedDescOrder)
            {
                if(SortDirection == ListSortDirection.Descending)
                {
                    points = new ObservableCollection<CalibrationPointInfo>(points.OrderByDescending(t => t.SetPoint));
                }else if(SortDirection == ListSortDirection.Ascending){
                    points = new ObservableCollection<CalibrationPointInfo>(points.OrderBy(t => t.SetPoint));
                }
            }
            //update sequence numbers in any case
            var sequenceNumber = 1;
            foreach (CalibrationPointInfo item in points)
            {
                item.SequenceNumber = sequenceNumber++;
                item.RaiseSequenceNumberPropertyChanged();
            }
            return points;
        }

        /// <summary>
        /// First finds the largest value GetDataDigits returns across all non-NaN set points, then
        /// formats every non-NaN point with Round45 to that many digits, so all rows show the same
        /// precision; NaN points keep their existing text.
        /// </summary>
        public void UpdateBindingSetPoint(ObservableCollection<CalibrationPointInfo> points)
        {
            int maxSetPointDecimals = 0;
            if (points == null)return;
            foreach (CalibrationPointInfo item in points)
            {
                if (!double.IsNaN(item.SetPoint))
                {
                    int di = DecimalDigitsRound.GetDataDigits(item.SetPoint);
                    maxSetPointDecimals = maxSetPointDecimals > di ? maxSetPointDecimals : di;
                }
            }
            foreach (CalibrationPointInfo item in points)
            {
                if (!double.IsNaN(item.SetPoint))
                    item.BindingSetPoint = DecimalDigitsRound.Round45(item.SetPoint, maxSetPointDecimals);
            }
        }

        /// <summary>
        /// Parses the edited text back with the current culture. Parsed values are rounded to 7
        /// decimals by Math.Round, which rounds midpoints to even; text that does not parse becomes
        /// NaN.
        /// </summary>
        public void UpdatePoints()
        {
            foreach (CalibrationPointInfo item in PointProfile.Points)
            {
                double setPoint;
                if(double.TryParse(item.BindingSetPoint, out setPoint))
                    item.SetPoint = Math.Round(setPoint, 7);
                else
                    item.SetPoint = double.NaN;
            }
            // Reformats, then recounts. Zero counts as both positive and negative, and NaN as
            // neither, since comparisons with NaN are false: {-5, 0, 5, NaN} gives SetPointNumber
            // 2 and NegativeSetPointNumber 2.
            UpdateBindingSetPoint(PointProfile.Points);
            PointProfile.SetPointNumber = PointProfile.Points != null && PointProfile.Points.Count > 0 ?
                PointProfile.Points.Where(t => t.SetPoint >= 0.0).Count() : 0;
            PointProfile.NegativeSetPointNumber = PointProfile.Points != null && PointProfile.Points.Count > 0 ?
                PointProfile.Points.Where(t => t.SetPoint <= 0.0).Count() : 0;
        }
        #endregion constructor

        /// <summary>
        /// The fly-out stays open while any panel is open and closes only when all three flags are
        /// false.
        /// </summary>
        public void SetFlyOutState()
        {
            IsFlyOutOpen = OpenHistoryPanel || OpenDividRangePanel || OpenCommonPointPanel;
        }
    }
}
