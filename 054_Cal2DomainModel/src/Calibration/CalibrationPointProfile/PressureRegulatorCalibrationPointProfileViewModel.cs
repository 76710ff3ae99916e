/*
 * Manages a second set of calibration points for a pressure regulator profile, alongside the
 * points the base view model handles. The constructor reads the profile's second range and saved
 * points, builds auto-divide ranges, and generates candidate points from them. It then loads the
 * working point list, either from the saved points or from the generated ones. Commands edit that
 * list, switch between history profiles and rebuild the generated points. Every path that loads
 * points ends in a filter that drops set points above the rated pressure and appends a point at
 * exactly that pressure.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using System.Windows.Controls;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.CalibrationPointProfile
{
    public class PressureRegulatorCalibrationPointProfileViewModel : CalibrationPointProfileBaseViewModel
    {
        #region 数据库属性
        /// <summary>
        /// Profiles shown in the history panel for the second point set; SelectHistoryPointProfile2
        /// copies the selected one into PointProfile2.
        /// </summary>
        private ObservableCollection<CalibrationPointProfileBase> _CalibrationPointProfiles2 = new ObservableCollection<CalibrationPointProfileBase>();
        public ObservableCollection<CalibrationPointProfileBase> CalibrationPointProfiles2
        {
            get { return _CalibrationPointProfiles2; }
            set
            {
                this.SetPropertyValue(ref _CalibrationPointProfiles2, value, () => CalibrationPointProfiles2);
            }
        }

        private CalibrationPointProfileBase _SelectedPointProfile2;
        public CalibrationPointProfileBase SelectedPointProfile2
        {
            get { return _SelectedPointProfile2; }
            set
            {
                this.SetPropertyValue(ref _SelectedPointProfile2, value, () => SelectedPointProfile2);
            }
        }

        /// <summary>
        /// The working profile behind the second point grid. Its Points, SelectedPoint(s), Range
        /// and AutoDividRangeInfos are read and changed by nearly every method here.
        /// </summary>
        private CalibrationPointProfileBase _PointProfile2 = new CalibrationPointProfileBase();
        public virtual CalibrationPointProfileBase PointProfile2
        {
            get { return _PointProfile2; }
            set
            {
                this.SetPropertyValue(ref _PointProfile2, value, () => PointProfile2);
                // Assigning a new profile, for example from the history panel, rebuilds
                // AutoDividPoints2 from the new profile's auto-divide ranges so the generated
                // preview matches it.
                GetPoints2();
            }
        }

        /// <summary>
        /// Filled only by GetPoints2 from the auto-divide ranges. SaveAutoDividRangeTools2 and
        /// InitPointProfilePoints2 copy clones of these into PointProfile2.Points, so editing the
        /// grid does not change this list.
        /// </summary>
        private ObservableCollection<CalibrationPointInfo> _AutoDividPoints2 = new ObservableCollection<CalibrationPointInfo>();
        /// <summary>
        /// 点档自动计算值
        /// </summary>
        public ObservableCollection<CalibrationPointInfo> AutoDividPoints2
        {
            get { return _AutoDividPoints2; }
            set
            {
                this.SetPropertyValue(ref _AutoDividPoints2, value, () => AutoDividPoints2);
            }
        }

        private bool _OpenHistoryPanel2;
        public bool OpenHistoryPanel2
        {
            get { return _OpenHistoryPanel2; }
            set
            {
                this.SetPropertyValue(ref _OpenHistoryPanel2, value, () => OpenHistoryPanel2);
                // Each of the three panel flags recomputes IsFlyOutOpen2, so the flyout stays open
                // while any one panel is open.
                SetFlyOutState2();
            }
        }

        private bool _OpenDividRangePanel2;
        public bool OpenDividRangePanel2
        {
            get { return _OpenDividRangePanel2; }
            set
            {
                this.SetPropertyValue(ref _OpenDividRangePanel2, value, () => OpenDividRangePanel2);
                SetFlyOutState2();
            }
        }

        private bool _OpenCommonPointPanel2;
        public bool OpenCommonPointPanel2
        {
            get { return _OpenCommonPointPanel2; }
            set
            {
                this.SetPropertyValue(ref _OpenCommonPointPanel2, value, () => OpenCommonPointPanel2);
                SetFlyOutState2();
            }
        }

        private bool _IsFlyOutOpen2;
        public bool IsFlyOutOpen2
        {
            get { return _IsFlyOutOpen2; }
            set
            {
                this.SetPropertyValue(ref _IsFlyOutOpen2, value, () => IsFlyOutOpen2);
            }
        }

        private bool _IsShowCommonPointMark2;
        public bool IsShowCommonPointMark2
        {
            get { return _IsShowCommonPointMark2; }
            set
            {
                this.SetPropertyValue(ref _IsShowCommonPointMark2, value, () => IsShowCommonPointMark2);
            }
        }

        public virtual bool CanDelAutoDividRange2
        {
            get
            {
                // Requires more than one range, so at least one auto-divide range always remains.
                // DelAutoDividRange2 enforces the same rule.
                return PointProfile2 != null && PointProfile2.SelectedInfo != null && PointProfile2.AutoDividRangeInfos.Count > 1;
            }
        }

        public virtual bool CanInsetOrDelPoint2
        {
            get
            {
                return PointProfile2 != null && PointProfile2.Points != null && PointProfile2.SelectedPoint != null;
            } 
        }

        public virtual bool CanClearPoint2
        {
            get
            {
                return PointProfile2 != null && PointProfile2.Points != null && PointProfile2.Points.Count > 0;
            }
        }

        public virtual bool CanOperateHistory2
        {
            get
            {
                return SelectedPointProfile2 != null;
            }
        }

        /// <summary>
        ///是否需要降序
        /// </summary>
        public bool NeedDescOrder2 { get; set; }

        /// <summary>
        ///排序方式
        /// </summary>
        private ListSortDirection _SortDirection2 = ListSortDirection.Ascending;
        public ListSortDirection SortDirection2
        {
            get { return _SortDirection2; }
            set
            {
                this.SetPropertyValue(ref _SortDirection2, value, () => SortDirection2);
            }
        }

        /// <summary>
        /// True when the working points come from the auto-divide generator, false when the saved
        /// points were kept; set in InitPointProfilePoints2.
        /// </summary>
        public bool IsSetAutoDividPoints2 { get; set; }
        #endregion

        #region Command
        public IDelegateCommand OpenPointProfileHistoryPanel2Command { get; private set; }
        public IDelegateCommand OpenAutoDividRangePanel2Command { get; private set; }
        public IDelegateCommand AddPoint2Command { get; private set; }
        public IDelegateCommand InsertPoint2Command { get; private set; }
        public IDelegateCommand DelPoint2Command { get; private set; }
        public IDelegateCommand ClearPoint2Command { get; private set; }
        public IDelegateCommand SelectChanged2Command { get; private set; }
        public IDelegateCommand AddAutoDividRange2Command { get; private set; }
        public IDelegateCommand DelAutoDividRange2Command { get; private set; }
        public IDelegateCommand SaveAutoDividRangeTools2Command { get; private set; }
        public IDelegateCommand CancelAutoDividRangeTools2Command { get; private set; }
        public IDelegateCommand SetPointRangeChanged2Command { get; private set; }
        public IDelegateCommand SetPointNumberChanged2Command { get; private set; }
        public IDelegateCommand SelectHistoryPointProfile2Command { get; private set; }
        public IDelegateCommand CancelSelectHistoryPointPro2Command { get; private set; }
        #endregion

        #region 构造函数
        // 构造函数
        public PressureRegulatorCalibrationPointProfileViewModel() { }

        #endregion

        #region 初始化
        public PressureRegulatorCalibrationPointProfileViewModel(CalibrationProfileBase profile)
            : base(profile)
        {
            // Order matters here. The sort flags are set first, and the second range goes into
            // PointProfile2 before the ranges and points are built. AutoDividPoints2 must be
            // filled by GetPoints2 before InitPointProfilePoints2, which may copy those points.
            ToSortCalibrationPoints2(profile);
            GetRange2(profile);
            InitAutoDividRangeTools2(profile);
            GetPoints2();
            InitPointProfilePoints2(profile);
        }

        public override void InitCommand()
        {
            base.InitCommand();
            OpenPointProfileHistoryPanel2Command = new DelegateCommand(OpenPointProfileHistoryPanel2);
            OpenAutoDividRangePanel2Command = new DelegateCommand(OpenAutoDividRangePanel2);
            AddPoint2Command = new DelegateCommand(AddPoint2);
            // Insert and delete are enabled only while a point is selected, and clear only while
            // the list is non-empty; the predicates read PointProfile2 at evaluation time.
            InsertPoint2Command = new DelegateCommand(InsertPoint2, () => CanInsetOrDelPoint2);
            DelPoint2Command = new DelegateCommand(DelPoint2, () => CanInsetOrDelPoint2);
            ClearPoint2Command = new DelegateCommand(ClearPoint2, () => CanClearPoint2);
            SelectChanged2Command = new DelegateCommand<SelectionChangedEventArgs>(SelectChanged2);
            AddAutoDividRange2Command = new DelegateCommand(AddAutoDividRange2);
            DelAutoDividRange2Command = new DelegateCommand(DelAutoDividRange2, () => CanDelAutoDividRange2);
            SaveAutoDividRangeTools2Command = new DelegateCommand(SaveAutoDividRangeTools2);
            CancelAutoDividRangeTools2Command = new DelegateCommand(CancelAutoDividRangeTools2);
            SetPointRangeChanged2Command = new DelegateCommand(SetPointRangeChanged2);
            SetPointNumberChanged2Command = new DelegateCommand(SetPointNumberChanged2);
            SelectHistoryPointProfile2Command = new DelegateCommand(SelectHistoryPointProfile2, () => CanOperateHistory2);
            CancelSelectHistoryPointPro2Command = new DelegateCommand(CancelSelectHistoryPointProfile2);
        }

        public override void InitPointProfilePoints(CalibrationProfileBase profile)
        {
            base.InitPointProfilePoints(profile);
            // After the base class loads the first point set, the points are trimmed against the
            // rated inlet pressure.
            RatedPressureFilter();
        }

        /// <summary>
        /// 初始化点档
        /// </summary>
        /// <param name="profile"></param>
        public void InitPointProfilePoints2(CalibrationProfileBase profile)
        {
            // For any other profile type p is null, and the method falls through to copying
            // AutoDividPoints2, if there are any.
            PressureRegulatorCalibrationProfile p = profile as PressureRegulatorCalibrationProfile;

            PressureRange range = null;
            IsSetAutoDividPoints2 = true;
            if (p != null && p.Points2 != null && p.Points2.Count > 0)
            {
                // The saved points' lowest and highest set points form a range. If the current
                // range reports that it overrides this span, the saved points are kept instead of
                // the generated ones. Both ends take the unit of the lowest point.
                Pressure min = new Pressure((p.Points2.OrderBy(t => t.SetPoint).FirstOrDefault()).SetPoint, p.Points2.OrderBy(t => t.SetPoint).FirstOrDefault().Unit);
                Pressure max = new Pressure(p.Points2.OrderByDescending(t => t.SetPoint).FirstOrDefault().SetPoint, p.Points2.OrderBy(t => t.SetPoint).FirstOrDefault().Unit);
                range = new PressureRange(min, max);

                if (PointProfile2.Range != null && PointProfile2.Range.IsOverrideRange(range))
                {
                    IsSetAutoDividPoints2 = false;
                }
            }

            if (!IsSetAutoDividPoints2)
            {
                foreach (CalibrationPointInfo info in p.Points2)
                {
                    PointProfile2.Points.Add(info.Clone() as CalibrationPointInfo);
                }
            }
            else if (AutoDividPoints2 != null && AutoDividPoints2.Count > 0)
            {
                foreach (CalibrationPointInfo info in AutoDividPoints2)
                {
                    PointProfile2.Points.Add(info.Clone() as CalibrationPointInfo);
                }
            }
            else if (p != null && p.Points2 != null)
            {
                foreach (CalibrationPointInfo info in p.Points2)
                {
                    PointProfile2.Points.Add(info.Clone() as CalibrationPointInfo);
                }
            }
            RatedPressureFilter2();
        }

        /// <summary>
        /// Pressure regulators, air booster positioners, peg positioners and pressure switches get
        /// descending order. Any other type clears NeedDescOrder2 and leaves SortDirection2
        /// unchanged, initially Ascending.
        /// </summary>
        public void ToSortCalibrationPoints2(CalibrationProfileBase profile)
        {
            NeedDescOrder2 = false;
            if (profile.UUTConfiguration != null && profile.UUTConfiguration.CurrentUUTType != null)
            {
                switch (profile.UUTConfiguration.CurrentUUTType.UUTTypeID)
                {
                    case UUTType.PressureRegulator:
                    case UUTType.AirBoosterPositioner:
                        NeedDescOrder2 = true;
                        SortDirection2 = ListSortDirection.Descending;
                        break;
                    case UUTType.PegPositioner:
                    case UUTType.PressureSwitch:
                        NeedDescOrder2 = true;
                        SortDirection2 = ListSortDirection.Descending;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Only a PressureRegulatorCalibrationProfile supplies Range2. For other profiles
        /// PointProfile2.Range keeps its previous value.
        /// </summary>
        public void GetRange2(CalibrationProfileBase profile)
        {
            PressureRegulatorCalibrationProfile p = profile as PressureRegulatorCalibrationProfile;
            if (p != null)
            {
                PointProfile2.Range = p.Range2;
            }
        }

        /// <summary>
        /// Reorders by set point only when NeedDescOrder2 is set, returning a new collection in
        /// that case and the same instance otherwise. Either way the points are renumbered from 1.
        /// Example: set points 0, 50, 100 sorted descending become 100, 50, 0 with sequence numbers
        /// 1, 2, 3. A null input returns null.
        /// </summary>
        public ObservableCollection<CalibrationPointInfo> SortPoints2(ObservableCollection<CalibrationPointInfo> points)
        {
            if (points == null) return null;
            if (NeedDescOrder2)
            {
                if (SortDirection2 == ListSortDirection.Descending)
                {
                    points = new ObservableCollection<CalibrationPointInfo>(points.OrderByDescending(t => t.SetPoint));
                }
                else if (SortDirection2 == ListSortDirection.Ascending)
                {
                    points = new ObservableCollection<CalibrationPointInfo>(points.OrderBy(t => t.SetPoint));
                }
            }

            int i = 1;
            foreach (CalibrationPointInfo info in points)
            {
                info.SequenceNumber = i++;
                info.RaiseSequenceNumberPropertyChanged();
            }

            return points;
        }

        /// <summary>
        /// 按照点的最大精度更新点的绑定值
        /// </summary>
        /// <param name="points"></param>
        public void UpdateBindingSetPoint2(ObservableCollection<CalibrationPointInfo> points)
        { 
            // Two passes: the first finds the largest digit count GetDataDigits reports over all
            // non-NaN set points, and the second rounds every non-NaN point to that count, so the
            // column shows one common precision. NaN points keep their current text.
            int dataDigits = 0;
            if (points == null) return;
            foreach (CalibrationPointInfo info in points)
            {
                if (!double.IsNaN(info.SetPoint))
                {
                    int digits = DecimalDigitsRound.GetDataDigits(info.SetPoint);
                    dataDigits = dataDigits > digits ? dataDigits : digits;
                }
            }
            foreach (CalibrationPointInfo info in points)
            {
                if (!double.IsNaN(info.SetPoint))
                    info.BindingSetPoint = DecimalDigitsRound.Round45(info.SetPoint, dataDigits);
            }
        }

        /// <summary>
        /// Converts the grid's text back to numbers. Text that does not parse becomes NaN, and
        /// parsed values are rounded to 7 decimals before the display text is refreshed from them.
        /// </summary>
        public void UpdatePoints2()
        {
            foreach (CalibrationPointInfo info in PointProfile2.Points)
            {
                double value;
                if (double.TryParse(info.BindingSetPoint, out value))
                    info.SetPoint = Math.Round(value, 7);
                else
                    info.SetPoint = double.NaN;
            }
            UpdateBindingSetPoint2(PointProfile2.Points);
            // Zero counts as both a positive and a negative point, while NaN counts as neither.
            // Example: set points -5, 0, 5 and one NaN give SetPointNumber 2 and
            // NegativeSetPointNumber 2.
            PointProfile2.SetPointNumber = (PointProfile2.Points != null && PointProfile2.Points.Count > 0) ? PointProfile2.Points.Where(t => t.SetPoint >= 0).Count() : 0;
            PointProfile2.NegativeSetPointNumber = (PointProfile2.Points != null && PointProfile2.Points.Count > 0) ? PointProfile2.Points.Where(t => t.SetPoint <= 0).Count() : 0;
        }

        public void SetFlyOutState2()
        {
            IsFlyOutOpen2 = OpenHistoryPanel2 || OpenDividRangePanel2 || OpenCommonPointPanel2;
        }
        #endregion

        #region 处理事件

        public void DelPoint2()
        {
            // Each pass removes SelectedPoints[0] and re-reads the selection count, so the loop
            // relies on SelectedPoints shrinking as rows leave the grid. SelectChanged2 rebuilds
            // it from the grid's selection. The index is recorded when one selected point remains,
            // that is, for the last point removed.
            int counts = PointProfile2.SelectedPoints.Count();
            int last_selectIndex = -1;
            for (int i = 0; i < counts; i++)
            {
                CalibrationPointInfo only = PointProfile2.SelectedPoints[0];
                int selectedCount = PointProfile2.SelectedPoints.Count;
                if (selectedCount == 1)
                    last_selectIndex = PointProfile2.Points.IndexOf(only);
                
                PointProfile2.Points.Remove(only);
            }
            int count = PointProfile2.Points.Count;
            if (count < 0) return;

            // If the removed point was the last row, its old index now equals the count, so the
            // new last row is selected. Otherwise the row that moved into that index is selected.
            // Example: with 5 points, deleting index 4 leaves count 4 and selects the last row;
            // deleting index 1 selects the former third point.
            if (count == last_selectIndex)
                PointProfile2.SelectedPoint = PointProfile2.Points.LastOrDefault();
            else
                PointProfile2.SelectedPoint = PointProfile2.Points[last_selectIndex];
            UpdatePointsSequenceNumber2();
        }

        public void ClearPoint2()
        {
            // Clears only after the user confirms; the dialog defaults to No. Sequence numbers
            // need no update because the list is empty.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE"), MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                PointProfile2.Points.Clear();
            }
          
        }

        public void InsertPoint2()
        {
            // A selection that is not in the list, including none, leaves the list unchanged.
            int index = PointProfile2.Points.IndexOf(PointProfile2.SelectedPoint);
            if (index == -1)
            {
                return;
            }
            // The copy goes in at the selected point's index, so it appears before the original.
            // It becomes the selection and all points are renumbered.
            CalibrationPointInfo pointInfo = PointProfile2.SelectedPoint.Clone() as CalibrationPointInfo;
            PointProfile2.Points.Insert(index, pointInfo);
            PointProfile2.SelectedPoint = pointInfo;
            UpdatePointsSequenceNumber2();
        }

        public void AddPoint2()
        {
            CalibrationPointInfo pointInfo = null;
            // A new point copies the last point's value and unit. Only an empty list gets a zero
            // point.
            if (PointProfile2.Points.Count > 0)
            {
                pointInfo = PointProfile2.Points.LastOrDefault().Clone() as CalibrationPointInfo;
            }
            else
            {
                // The unit comes from InputSignalUnit when PointProfile2 is a
                // Pro_CalibrationPointProfileBase and that value is not empty. Otherwise it comes
                // from the range's unit name; if there is none, the unit is empty.
                string unit = "";
                var point = PointProfile2 as Pro_CalibrationPointProfileBase;
                if (point != null)
                {
                    unit = point.InputSignalUnit;
                }
                if (string.IsNullOrEmpty(unit))
                {
                    if (PointProfile2.Range != null && PointProfile2.Range.Unit != null)
                    {
                        unit = PointProfile2.Range.Unit.Name;
                    }
                }
                pointInfo = new CalibrationPointInfo(0, unit);
                // The grid edits BindingSetPoint text, so it is filled from the numeric value;
                // without it the new row would not show the zero.
                pointInfo.BindingSetPoint = pointInfo.SetPoint.ToString();
            }

            PointProfile2.Points.Add(pointInfo);
            PointProfile2.SelectedPoint = pointInfo;
            UpdatePointsSequenceNumber2();
        }

        /// <summary>
        /// Mirrors the DataGrid's current multi-selection into PointProfile2.SelectedPoints,
        /// replacing the previous contents; DelPoint2 reads this list.
        /// </summary>
        void SelectChanged2(SelectionChangedEventArgs e)
        {
            if (PointProfile2.SelectedPoints == null)
                PointProfile2.SelectedPoints = new ObservableCollection<CalibrationPointInfo>();
            else
                PointProfile2.SelectedPoints.Clear();

            foreach (var item in (e.Source as DataGrid).SelectedItems)
            {
                PointProfile2.SelectedPoints.Add((CalibrationPointInfo)item);
            }
        }

        /// <summary>
        /// Numbers points 1..n in list order and raises a change notification for each, so the grid
        /// shows the new order after an insert, add or delete.
        /// </summary>
        public void UpdatePointsSequenceNumber2()
        {
            if (PointProfile2 == null || PointProfile2.Points == null || PointProfile2.Points.Count == 0)
            {
                return;
            }
            int i = 1;
            foreach (CalibrationPointInfo p in PointProfile2.Points)
            {
                p.SequenceNumber = i++;
                p.RaiseSequenceNumberPropertyChanged();
            }
        }

        public void OpenPointProfileHistoryPanel2(object obj)
        {
            OpenHistoryPanel2 = true;
        }

        public void SelectHistoryPointProfile2()
        {
            // With no selection the panel just closes and the working profile stays as it was.
            if (SelectedPointProfile2 != null)
                PointProfile2 = SelectedPointProfile2;
            OpenHistoryPanel2 = false;
        }

        private void CancelSelectHistoryPointProfile2(object obj)
        {
            OpenHistoryPanel2 = false;
        }

        public void OpenAutoDividRangePanel2(object obj)
        {
            OpenDividRangePanel2 = true;
        }

        /// <summary>
        /// The grid passes the edited range row as the parameter. The row becomes the selected
        /// range, is told its point count changed, and all generated points are rebuilt.
        /// SetPointNumberChanged2 does the same.
        /// </summary>
        public void SetPointRangeChanged2(object obj)
        {
            PointProfile2.SelectedInfo = obj as AutoDividRangeInfo;
            PointProfile2.SelectedInfo.SetPointNumberChanged(true);
            GetPoints2();
        }

        public void SetPointNumberChanged2(object obj)
        {
            PointProfile2.SelectedInfo = obj as AutoDividRangeInfo;
            PointProfile2.SelectedInfo.SetPointNumberChanged(true);
            GetPoints2();
        }

        /// <summary>
        /// After the base class saves the first point set's generated points, they are trimmed
        /// against the rated inlet pressure, as at load time.
        /// </summary>
        public override void SaveAutoDividRangeTools()
        {
            base.SaveAutoDividRangeTools();
            RatedPressureFilter();
        }

        /// <summary>
        /// 过滤点数据 利用RatedInletPressure
        /// </summary>
        private void RatedPressureFilter()
        {
            // Points above RatedInletPressure are removed. If no point then equals it exactly, one
            // at that pressure is appended, numbered one past the highest sequence number.
            // Example: points 0, 50, 100, 150 numbered 1 to 4 with a rated pressure of 120 lose
            // 150, and 120 is added with number 4.
            if (_CalibrationProfile is PressureRegulatorCalibrationProfile)
            {
                var regulatorProfile = _CalibrationProfile as PressureRegulatorCalibrationProfile;
                // Materialised with ToList so the collection is not modified while the query over
                // it is still being enumerated.
                var overPressurePoints = PointProfile.Points.Where(p => p.SetPoint > regulatorProfile.RatedInletPressure).ToList();
                foreach (var point in overPressurePoints)
                {
                    PointProfile.Points.Remove(point);
                }
                if (!PointProfile.Points.Any(p => p.SetPoint == regulatorProfile.RatedInletPressure))
                {
                    // The unit comes from the profile's Range, so that range must be set.
                    var ratedpoint = new CalibrationPointInfo(regulatorProfile.RatedInletPressure, regulatorProfile.Range.Unit.Name);
                    var lastPoint = PointProfile.Points.OrderBy(p => p.SequenceNumber).LastOrDefault();
                    int index = lastPoint != null ? lastPoint.SequenceNumber : 0;
                    ratedpoint.SequenceNumber = index + 1;
                    PointProfile.Points.Add(ratedpoint);
                }
            }
        }
        #endregion

        public void SaveAutoDividRangeTools2()
        {
            // Saving replaces the whole working list with copies of the generated points. Manual
            // edits are discarded, the range panel closes, and the outlet-pressure filter runs.
            PointProfile2.Points.Clear();
            foreach (CalibrationPointInfo info in AutoDividPoints2)
            {
                PointProfile2.Points.Add(info.Clone() as CalibrationPointInfo);
            }
            OpenDividRangePanel2 = false;
            
            RatedPressureFilter2();
        }

        /// <summary>
        /// 过滤点数据 利用RatedOutletPressure
        /// </summary>
        private void RatedPressureFilter2()
        {
            // Runs only for a regulator profile with a second range, because the added rated point
            // takes its unit from Range2. It follows the same steps as RatedPressureFilter, but
            // against RatedOutletPressure and PointProfile2.
            if (_CalibrationProfile is PressureRegulatorCalibrationProfile && (_CalibrationProfile as PressureRegulatorCalibrationProfile).Range2 != null)
            {
                var regulatorProfile = _CalibrationProfile as PressureRegulatorCalibrationProfile;
                var overPressurePoints = PointProfile2.Points.Where(p => p.SetPoint > regulatorProfile.RatedOutletPressure).ToList();
                foreach (var point in overPressurePoints)
                {
                    PointProfile2.Points.Remove(point);
                }
                if (!PointProfile2.Points.Any(p => p.SetPoint == regulatorProfile.RatedOutletPressure))
                {
                    var ratedpoint = new CalibrationPointInfo(regulatorProfile.RatedOutletPressure, regulatorProfile.Range2.Unit.Name);
                    var lastPoint = PointProfile2.Points.OrderBy(p => p.SequenceNumber).LastOrDefault();
                    int index = lastPoint != null ? lastPoint.SequenceNumber : 0;
                    ratedpoint.SequenceNumber = index + 1;
                    PointProfile2.Points.Add(ratedpoint);
                }
            }
        }

        /// <summary>
        /// Closes the panel without touching PointProfile2.Points; changes already made to the
        /// ranges and AutoDividPoints2 remain.
        /// </summary>
        private void CancelAutoDividRangeTools2()
        {
            OpenDividRangePanel2 = false;
        }

        public void DelAutoDividRange2()
        {
            if (PointProfile2.AutoDividRangeInfos.Count == 1)
                return;
            // After the removal the remaining ranges are renumbered and the generated points
            // rebuilt, so the preview never shows points from a deleted range.
            PointProfile2.AutoDividRangeInfos.Remove(PointProfile2.SelectedInfo);
            AutoDividRangeToolChanged2();
            GetPoints2();
        }

        public void AddAutoDividRange2()
        {
            // A new range spans the whole working range from Down to Up, with no point count
            // given. It is appended last, then rows are renumbered and points regenerated.
            PointProfile2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(PointProfile2.Range.Down.P, PointProfile2.Range.Up.P, null, PointProfile2.Range.Unit.Name, PointProfile2.Range.Up.P, PointProfile2.Range.Down.P, true));
            AutoDividRangeToolChanged2();
            GetPoints2();
        }

        public void InitAutoDividRangeTools2(CalibrationProfileBase profile)
        {
            PressureRegulatorCalibrationProfile p = profile as PressureRegulatorCalibrationProfile;
            if (p == null) return;
            PointProfile2.AutoDividRangeInfos.Clear();
            // Point counts come from the saved points when there are any, otherwise from the
            // profile's stored counts. Zero is counted on both sides.
            int upSetPointNumber = (p.Points2 != null && p.Points2.Count > 0) ? p.Points2.Where(t => t.SetPoint >= 0).Count() : p.SetPointNumber2;
            int downSetPointNumber = (p.Points2 != null && p.Points2.Count > 0) ? p.Points2.Where(t => t.SetPoint <= 0).Count() : p.NegativeSetPointNumber2;

            // This branch builds one range over the whole span. A negative-only range uses the
            // negative count. A range crossing zero adds both counts and subtracts one when a
            // saved point is exactly 0, since zero was counted twice. Example: -10, -5, 0, 5, 10
            // give 3 and 3, so 5 points.
            if (profile is PressureTransmitterCalibrationProfile)
            {
                if (p.Range2.RangeType == PressureRangeType.Negative)
                    upSetPointNumber = downSetPointNumber;
                if (p.Range2.RangeType == PressureRangeType.NegativePositive)
                {
                    upSetPointNumber = upSetPointNumber + downSetPointNumber;
                    upSetPointNumber = p.Points2.Any(t => t.SetPoint == 0) ? upSetPointNumber - 1 : upSetPointNumber;
                }
                PointProfile2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(p.Range2.Down.P, p.Range2.Up.P, upSetPointNumber, p.Range2.Unit.Name, p.Range2.Up.P, p.Range2.Down.P, true));
            }
            else if (p.Range2 != null)
            {
                // A range crossing zero is split into two rows, Down to 0 with the negative count
                // and 0 to Up with the positive count. Other range types get a single row with the
                // matching count; any other type gets no row.
                if (p.Range2.RangeType == PressureRangeType.NegativePositive)
                {
                    PointProfile2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(p.Range2.Down.P, 0, downSetPointNumber, p.Range2.Unit.Name, p.Range2.Up.P, p.Range2.Down.P, true));
                    PointProfile2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(0, p.Range2.Up.P, upSetPointNumber, p.Range2.Unit.Name, p.Range2.Up.P, p.Range2.Down.P, true));
                }
                else if (p.Range2.RangeType == PressureRangeType.Number)
                    PointProfile2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(p.Range2.Down.P, p.Range2.Up.P, upSetPointNumber, p.Range2.Unit.Name, p.Range2.Up.P, p.Range2.Down.P, true));
                else if (p.Range2.RangeType == PressureRangeType.Negative)
                    PointProfile2.AutoDividRangeInfos.Add(new AutoDividRangeInfo(p.Range2.Down.P, p.Range2.Up.P, downSetPointNumber, p.Range2.Unit.Name, p.Range2.Up.P, p.Range2.Down.P, true));
            }
            AutoDividRangeToolChanged2();
        }

        /// <summary>
        /// Labels range rows "1", "2", … in list order; called after every add, remove or rebuild
        /// of the ranges.
        /// </summary>
        public void AutoDividRangeToolChanged2()
        {
            int i = 1;
            foreach (AutoDividRangeInfo info in PointProfile2.AutoDividRangeInfos)
            {
                info.No = (i++).ToString();
            }
        }

        /// <summary>
        /// Concatenates each range's points in range order. A point whose set point equals the last
        /// one added is skipped, so the shared boundary of adjacent ranges appears once. Example:
        /// ranges -10..0 and 0..10 both produce 0, and only the first is kept.
        /// </summary>
        public void GetPoints2()
        {
            AutoDividPoints2.Clear();
            foreach (AutoDividRangeInfo info in PointProfile2.AutoDividRangeInfos)
            {
                foreach (CalibrationPointInfo cpi in info.Points)
                {
                    var lastItem = AutoDividPoints2.LastOrDefault();
                    if (lastItem != null && cpi.SetPoint == lastItem.SetPoint)
                    {
                        continue;
                    }
                    AutoDividPoints2.Add(cpi);
                }
            }
            // The points then share one display precision and are numbered 1..n before the result
            // is passed to SequencingService.SetCollectionSequence and assigned back to the
            // property.
            UpdateBindingSetPoint2(AutoDividPoints2);
            
            int i = 1;
            foreach (CalibrationPointInfo p in AutoDividPoints2)
            {
                p.SequenceNumber = i++;
                p.RaiseSequenceNumberPropertyChanged();
            }
            AutoDividPoints2 = SequencingService.SetCollectionSequence(AutoDividPoints2);
        }

    }
}
