/*
 * View model for a locomotive pressure calibration point profile. Alongside the ordinary point
 * list, it keeps user-chosen common points and derives common interval points from them: each
 * common point, plus a 100 kPa band either side clipped to the gauge range. CommonPointsChanged is
 * the single recomputation that every point edit funnels into. It rebuilds the interval set, flags
 * IsCommonPoint on Points and inserts any missing interval points. Auto-divide tools are built
 * from the test profile's range type, and GetPoints merges their generated points.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile.LocomotivePressureGauge;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Unit = Cal2.MetrologyBase.Unit;

namespace Cal2.DomainModel.Calibration.CalibrationPointProfile
{
    public class LocomotivePressureCalibrationPointProfileViewModel : CalibrationPointProfileBaseViewModel
    {
        /// <summary>
        /// Starts as a locomotive profile so the common-point members work before any profile is
        /// assigned.
        /// </summary>
        CalibrationPointProfileBase _PointProfile = new LocomotivePressureCalibrationPointProfile();
        public override CalibrationPointProfileBase PointProfile
        {
            get
            {
                return _PointProfile;
            }
            set
            {
                SetPropertyValue(ref _PointProfile, value, () => this.PointProfile);
                // Rebuilds AutoDividPoints from the newly assigned profile's range infos.
                GetPoints();
            }
        }

        public LocomotivePressureCalibrationPointProfile LocomotivePointProfile
        {
            // Typed view used by all common-point logic; the as-cast gives null if PointProfile
            // holds another profile type.
            get { return _PointProfile as LocomotivePressureCalibrationPointProfile; }
        }

        public bool CanOperateCommonPoints
        {
            // Drives the can-execute of DelCommonPointCommand, so deletion is offered only while a
            // common point is selected.
            get { return LocomotivePointProfile.SelectedCommonPoint != null; }
        }

        public LocomotivePressureCalibrationPointProfileViewModel(CalibrationProfileBase profile)
            : base(profile)
        {
            this.IsShowCommonPointMark = true;
        }

        public override void InitCommand()
        {
            // Base commands are created first; the common-point commands below are added on top of
            // them.
            base.InitCommand();

            SaveCommonPointsCommand = new DelegateCommand(this.SaveCommonPoints);
            CancelCommonPointsCommand = new DelegateCommand(this.CancelCommonPoints);
            AddCommonPointCommand = new DelegateCommand(this.AddCommonPoint);
            DelCommonPointCommand = new DelegateCommand(this.DelCommonPoint, () => this.CanOperateCommonPoints);
            OpenCommonPointsPanelCommand = new DelegateCommand(OpenCommonPointsPanel);

            DiaAddCommonPointCommand = new DelegateCommand(DiaAddCommonPoint);
        }

        bool _IsShowAddCommonPointDialog = false;
        public bool IsShowAddCommonPointDialog
        {
            get
            {
                return _IsShowAddCommonPointDialog;
            }
            set
            {
                SetPropertyValue(ref _IsShowAddCommonPointDialog, value, () => IsShowAddCommonPointDialog);
            }
        }

        string _CommonPointsValue;
        public string CommonPointsValue
        {
            get
            {
                return _CommonPointsValue;
            }
            set
            {
                SetPropertyValue(ref _CommonPointsValue, value, () => CommonPointsValue);
                // Any edit to the typed value hides the previous validation message.
                this.IsShowErrorInfo = false;
            }
        }

        string _ErrorInfo;
        public string ErrorInfo
        {
            get
            {
                return _ErrorInfo;
            }
            set
            {
                SetPropertyValue(ref _ErrorInfo, value, () => ErrorInfo);
            }
        }

        bool _IsShowErrorInfo = false;
        public bool IsShowErrorInfo
        {
            get
            {
                return _IsShowErrorInfo;
            }
            set
            {
                SetPropertyValue(ref _IsShowErrorInfo, value, () => IsShowErrorInfo);
            }
        }

        /// <summary>
        /// Validates the dialog input and adds it as a common point, keeping the dialog open with
        /// an error message on failure. For example, with a 0–1000 kPa range, "2000" gives the
        /// over-range message and "500" twice gives the already-exists message.
        /// </summary>
        void DiaAddCommonPoint()
        {
            double commonPointD = double.NaN;
            if (!double.TryParse(CommonPointsValue, out commonPointD))
            {
                this.IsShowAddCommonPointDialog = this.IsShowErrorInfo = true;
                this.ErrorInfo = string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), CommonPointsValue);
                CommonPointsValue = string.Empty;
            }
            else
            {
                // The number is read in the profile range's own unit, so no scaling happens before
                // the range check.
                Pressure commonPoint = new Pressure(commonPointD, LocomotivePointProfile.Range.Unit.Name);
                // Both bounds are inclusive, so the range limits themselves are accepted.
                if (LocomotivePointProfile.Range.Up >= commonPoint && LocomotivePointProfile.Range.Down <= commonPoint)
                {
                    commonPoint = Pressure.ConvertTo(commonPoint, LocomotivePointProfile.Range.Unit);
                    // Duplicates are detected by exact double equality of set points.
                    if (!LocomotivePointProfile.CommonPoints.Any(t => t.SetPoint == commonPoint.P))
                    {
                        var point = new CalibrationPointInfo(commonPoint);
                        point.BindingSetPoint = point.SetPoint.ToString();
                        LocomotivePointProfile.CommonPoints.Add(point);
                        // Re-sorts the common points and propagates them into the interval list
                        // and Points.
                        CommonPointsChanged();
                        this.IsShowAddCommonPointDialog = this.IsShowErrorInfo = false;
                    }
                    else
                    {
                        this.IsShowAddCommonPointDialog = this.IsShowErrorInfo = true;
                        this.ErrorInfo = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMONPOINT_EXISTED");
                    }
                }
                else
                {
                    this.IsShowAddCommonPointDialog = this.IsShowErrorInfo = true;
                    this.ErrorInfo = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_OVERRANGE");
                }
            }
        }

        public void InitCommonPoint()
        {
            // Seeds one default common point of 500 kPa expressed in the range unit. If that lies
            // outside the range, the midpoint is used; for a 0–400 kPa range that gives 200. Any
            // existing common points are discarded.
            Pressure tempPoint = new Pressure(500, "kPa");
            tempPoint = Pressure.ConvertTo(tempPoint, LocomotivePointProfile.Range.Unit);
            if (LocomotivePointProfile.Range.Down > tempPoint || LocomotivePointProfile.Range.Up < tempPoint)
                tempPoint = new Pressure((LocomotivePointProfile.Range.Down.P + LocomotivePointProfile.Range.Up.P) / 2, LocomotivePointProfile.Range.Unit.Name);
            LocomotivePointProfile.CommonPoints.Clear();
            var point = new CalibrationPointInfo(tempPoint);
            LocomotivePointProfile.CommonPoints.Add(point);
            CommonPointsChanged();
        }

        public override void InitAutoDividRangeTools(CalibrationProfileBase profile)
        {
            // The as-cast means a non-pressure profile yields null here.
            var testProfile = profile as PressureCalibrationProfile;

            PointProfile.AutoDividRangeInfos.Clear();

            int setPointNumber;
            // The step test is done in kPa on the locomotive range, while the segments below use
            // the test profile's range and unit.
            var rng = LocomotivePointProfile.Range.ConvertTo(Unit.GetUnit("kPa"));
            // When the upper limit is a whole multiple of 200 kPa, the count is Up/200 + 1. For
            // example, 1000 kPa gives 6. Otherwise the profile's configured SetPointNumber is
            // used.
            if (rng.Up.P % 200 == 0)
                setPointNumber = (int)rng.Up.P / 200 + 1;
            else
                setPointNumber = testProfile.SetPointNumber;

            // A mixed range is split at zero: the vacuum part uses NegativeSetPointNumber and the
            // positive part uses the computed count. Range types not listed here add no segment.
            if (testProfile.Range.RangeType == PressureRangeType.VacuumAndPositivePressure)
            {
                PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(testProfile.Range.Down.P, 0,
                    testProfile.NegativeSetPointNumber, testProfile.Range.Unit.Name,testProfile.Range.Up.P,
                    testProfile.Range.Down.P));
                PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(0, testProfile.Range.Up.P,
                    setPointNumber, testProfile.Range.Unit.Name, testProfile.Range.Up.P,
                    testProfile.Range.Down.P));
            }
            else if (testProfile.Range.RangeType == PressureRangeType.PositivePressure)
            {
                PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(testProfile.Range.Down.P, testProfile.Range.Up.P,
                    setPointNumber, testProfile.Range.Unit.Name, testProfile.Range.Up.P,
                    testProfile.Range.Down.P));
            }
            else if (testProfile.Range.RangeType == PressureRangeType.Vacuum)
            {
                PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(testProfile.Range.Down.P, testProfile.Range.Up.P,
                    testProfile.NegativeSetPointNumber, testProfile.Range.Unit.Name, testProfile.Range.Up.P,
                    testProfile.Range.Down.P));
            }

            AutoDividRangeToolChanged();
        }

        #region 公用检定点

        #region 命令
        /// <summary>
        /// Commands for the common-point panel and its add dialog; all are assigned in InitCommand.
        /// </summary>
        public IDelegateCommand SaveCommonPointsCommand { get; private set; }
        public IDelegateCommand CancelCommonPointsCommand { get; private set; }

        public IDelegateCommand AddCommonPointCommand { get; private set; }
        public IDelegateCommand DelCommonPointCommand { get; private set; }

        public IDelegateCommand OpenCommonPointsPanelCommand { get; private set; }

        public IDelegateCommand DiaAddCommonPointCommand { get; private set; }
        #endregion

        public List<PressureRange> GetCommonIntervals()
        {
            var list = new List<PressureRange>();
            // The half-width of every interval is 100 kPa converted into the range unit.
            Pressure tempConvert = Pressure.ConvertTo(new Pressure(100, "kPa"), LocomotivePointProfile.Range.Unit);
            foreach (var point in LocomotivePointProfile.CommonPoints)
            {
                Pressure current = new Pressure(point.SetPoint, point.Unit);
                Pressure tempDown = current - tempConvert;

                Pressure tempUp = current + tempConvert;

                // Only the lower bound is rounded with RoundDouble45, to the digit count
                // GetDataDigits reports for the point.
                int digit = current.P.GetDataDigits();
                tempDown.P = tempDown.P.RoundDouble45(digit);
                // Bounds are clipped to the gauge range. For example, with a 0–1000 kPa range, a
                // common point at 50 kPa gives the interval 0–150.
                if (tempDown < LocomotivePointProfile.Range.Down)
                    tempDown = LocomotivePointProfile.Range.Down;

                if (tempUp > LocomotivePointProfile.Range.Up)
                    tempUp = LocomotivePointProfile.Range.Up;

                PressureRange pressureRange = new PressureRange(tempDown, tempUp);

                list.Add(pressureRange);
            }
            return list;
        }

        public override void DelPoint()
        {
            // Each pass reads SelectedPoints[0], so the loop expects every removal from Points to
            // also drop that point from SelectedPoints.
            int selectCount = this.PointProfile.SelectedPoints.Count();
            int delSelectedIndex = -1;
            for (int i = 0; i < selectCount; i++)
            {
                var selectedPoint = this.PointProfile.SelectedPoints[0];

                // A deleted point that matches a common point by set point also removes that
                // common point.
                CalibrationPointInfo selectedCalibrationPointinfo = LocomotivePointProfile.CommonPoints.Where(
                    t => t.SetPoint == selectedPoint.SetPoint).FirstOrDefault();

                if (selectedCalibrationPointinfo != null)
                    LocomotivePointProfile.CommonPoints.Remove(selectedCalibrationPointinfo);

                int poitsCount = this.PointProfile.SelectedPoints.Count;
                // The position is recorded when only one selection is left, so the selection later
                // lands where the last deleted point was.
                if (poitsCount == 1)
                    delSelectedIndex = this.PointProfile.Points.IndexOf(selectedPoint);

                this.PointProfile.Points.Remove(selectedPoint);
            }
            // Interval boundaries still produced by the remaining common points are put back into
            // Points by this recomputation.
            CommonPointsChanged();
            int count = this.PointProfile.Points.Count;
            if (count >= 0)
            {
                // If the deleted point was at the end, the new last point is selected; otherwise
                // the point that moved into its slot is selected.
                if (count == delSelectedIndex)
                    this.PointProfile.SelectedPoint = this.PointProfile.Points.LastOrDefault();
                else
                    this.PointProfile.SelectedPoint = this.PointProfile.Points[delSelectedIndex];
            }
            this.UpdatePointsSequenceNumber();
        }

        public override void AddPoint()
        {
            base.AddPoint();
            // Recomputes so a new point that falls inside a common interval is flagged and copied
            // into the interval list.
            CommonPointsChanged();
        }

        public override void InsertPoint()
        {
            base.InsertPoint();
            CommonPointsChanged();
        }

        public override void SaveAutoDividRangeTools()
        {
            base.SaveAutoDividRangeTools();

            //公共点表保存
            CommonPointsChanged();
        }

        public override void ClearPoint()
        {
            // Only non-common points are removed. Each stored index is reduced by the number of
            // earlier removals, because RemoveAt shifts later items. For example, in [A*, B, C*,
            // D], where * marks common points, the stored indices are 1 and 2, which leaves [A,
            // C].
            List<int> isNotCommonPointIndexs = new List<int>();
            PointProfile.Points.ToList().ForEach(t =>
            {
                if (!t.IsCommonPoint)
                    isNotCommonPointIndexs.Add(PointProfile.Points.IndexOf(t) - isNotCommonPointIndexs.Count);
            });
            foreach (int i in isNotCommonPointIndexs)
            {
                this.PointProfile.Points.RemoveAt(i);
            }
        }

        /// <summary>
        /// 公共点更改
        /// </summary>
        public void CommonPointsChanged()
        {
            UpdateBindingSetPoint(LocomotivePointProfile.CommonPoints);
            // A new sorted collection replaces the old one rather than reordering it in place.
            LocomotivePointProfile.CommonPoints = new ObservableCollection<CalibrationPointInfo>(SortPoints(LocomotivePointProfile.CommonPoints));

            LocomotivePointProfile.CommonIntervalPoints.Clear();
            foreach (var point in LocomotivePointProfile.CommonPoints)
            {
                // Interval points start as clones, so changes to them do not affect the common
                // points themselves.
                LocomotivePointProfile.CommonIntervalPoints.Add(point.Clone() as CalibrationPointInfo);
            }
            IList<PressureRange> intervalList = GetCommonIntervals();
            foreach (var item in intervalList)
            {
                // Adds each interval's end points, skipping set points already present.
                if (!LocomotivePointProfile.CommonIntervalPoints.Any(t => t.SetPoint == item.Down.P))
                    LocomotivePointProfile.CommonIntervalPoints.Add(new CalibrationPointInfo(item.Down));
                if (!LocomotivePointProfile.CommonIntervalPoints.Any(t => t.SetPoint == item.Up.P))
                    LocomotivePointProfile.CommonIntervalPoints.Add(new CalibrationPointInfo(item.Up));
            }
            foreach (var point in LocomotivePointProfile.Points)
            {
                // A regular point is treated as a zero-width range, so it is added when any
                // interval's IsOverrideRange covers it.
                PressureRange range = new PressureRange(new Pressure(point.SetPoint, point.Unit), new Pressure(point.SetPoint, point.Unit));

                bool isInterval = false;
                foreach (PressureRange commonRange in intervalList)
                {
                    if (commonRange.IsOverrideRange(range))
                    {
                        isInterval = true;
                        break;
                    }
                }

                // For example, with a 0–1000 kPa range, one common point at 500 and points 0, 250,
                // 500, 750 and 1000, the interval list becomes 400, 500, 600.
                if (isInterval && !LocomotivePointProfile.CommonIntervalPoints.Any(t => t.SetPoint == point.SetPoint))
                    LocomotivePointProfile.CommonIntervalPoints.Add(point.Clone() as CalibrationPointInfo);
            }

            UpdateBindingSetPoint(LocomotivePointProfile.CommonIntervalPoints);
            LocomotivePointProfile.CommonIntervalPoints = new ObservableCollection<CalibrationPointInfo>(SortPoints(LocomotivePointProfile.CommonIntervalPoints));

            // Flags are cleared first so points that left every interval lose their mark.
            foreach (var item in LocomotivePointProfile.Points)
            {
                item.IsCommonPoint = false;
            }
            foreach (CalibrationPointInfo item in LocomotivePointProfile.CommonIntervalPoints)
            {
                item.IsCommonPoint = true;
                IEnumerable<CalibrationPointInfo> cal = LocomotivePointProfile.Points.Where(t => t.SetPoint == item.SetPoint);
                if (cal != null && cal.Count() != 0)
                {
                    foreach (var point in cal)
                        point.IsCommonPoint = true;
                }
                else
                {
                    // A missing interval point is inserted before the first larger set point, or
                    // appended, which keeps an ascending Points list ascending. In the example,
                    // 400 goes before 500 and 600 goes before 750.
                    int index = LocomotivePointProfile.Points.IndexOf(LocomotivePointProfile.Points.Where(t => t.SetPoint > item.SetPoint).FirstOrDefault());
                    if (index == -1)
                    {
                        LocomotivePointProfile.Points.Add(item.Clone() as CalibrationPointInfo);
                    }
                    else
                    {
                        LocomotivePointProfile.Points.Insert(index, item.Clone() as CalibrationPointInfo);
                    }
                }
            }
            UpdateBindingSetPoint(LocomotivePointProfile.Points);
            // Sequence numbers are renumbered after insertions change positions.
            this.UpdatePointsSequenceNumber();
        }

        void OpenCommonPointsPanel()
        {
            OpenCommonPointPanel = true;
        }

        void DelCommonPoint()
        {
            LocomotivePointProfile.CommonPoints.Remove(LocomotivePointProfile.SelectedCommonPoint);
            CommonPointsChanged();
        }

        void AddCommonPoint()
        {
            IsShowAddCommonPointDialog = true;
        }

        public void SaveCommonPoints()
        {
            // Recomputes before closing the panel.
            CommonPointsChanged();
            OpenCommonPointPanel = false;
        }

        void CancelCommonPoints()
        {
            // Only closes the panel; additions and deletions made through the dialog and the
            // delete command were already applied to CommonPoints.
            OpenCommonPointPanel = false;
        }
        #endregion

        public override void GetPoints()
        {
            // Merges every range segment's points. The first occurrence of each set point wins, so
            // a shared zero boundary between the vacuum and positive segments appears once.
            AutoDividPoints.Clear();
            foreach (var toolViewModel in PointProfile.AutoDividRangeInfos)
            {
                foreach (var point in toolViewModel.Points)
                {
                    if (AutoDividPoints.Any(t => t.SetPoint == point.SetPoint))
                    {
                        continue;
                    }
                    else
                        AutoDividPoints.Add(point);
                }
            }
            UpdateBindingSetPoint(AutoDividPoints);
            // The collection is replaced by the one SequencingService returns.
            AutoDividPoints = SequencingService.SetCollectionSequence<CalibrationPointInfo>(AutoDividPoints);
        }
    }
}
