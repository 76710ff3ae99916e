/*
 * Edits the calibration points of a process profile through a point profile that carries the input
 * signal's lower and upper range values and unit. The constructor copies those three values from a
 * ProcessCalibrationProfile into the default point profile. GetRange and InitAutoDividRangeTools
 * later read the same profile to build the pressure range and the auto-divide ranges. Assigning a
 * new PointProfile, or adding a divide range, rebuilds the points through GetPoints. A profile of
 * another type leaves the defaults untouched and makes those methods do nothing.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using System.Linq.Expressions;

namespace Cal2.DomainModel.Calibration.CalibrationPointProfile
{
    public class Pro_CalibrationPointProfileViewModel : CalibrationPointProfileBaseViewModel
    {
        /// <summary>
        /// Starts as a Pro_CalibrationPointProfileBase so that the casts in the constructor and in
        /// AddAutoDividRange succeed. If a profile of another type is assigned later, those casts
        /// yield null.
        /// </summary>
        private CalibrationPointProfileBase _PointProfile = new Pro_CalibrationPointProfileBase();
        /// <summary>
        /// GetPoints runs after the value is stored, so the point list always follows the profile
        /// that was just assigned.
        /// </summary>
        public override CalibrationPointProfileBase PointProfile { get { return _PointProfile; } set { SetPropertyValue(ref _PointProfile, value, () => PointProfile); 
            GetPoints();
        } }
        public Pro_CalibrationPointProfileViewModel(CalibrationProfileBase profile)
            : base(profile)
        {
            Pro_CalibrationPointProfileBase point = PointProfile as Pro_CalibrationPointProfileBase;
            ProcessCalibrationProfile smcfile = profile as ProcessCalibrationProfile;
            // The values are copied only when both casts succeed; otherwise the input signal
            // fields keep their defaults.
            if (point != null && smcfile != null)
            {
                point.InputSignalLRV = smcfile.InputSignalLRV;
                point.InputSignalURV = smcfile.InputSignalURV;
                point.InputSignalUnit = smcfile.InputSignalUnit;
            }
        }
        /// <summary>
        /// A typed view of PointProfile. It is null whenever the current profile is not a
        /// Pro_CalibrationPointProfileBase.
        /// </summary>
        public Pro_CalibrationPointProfileBase Pro_CalibrationPointProfile
        {
            get
            {
                return this.PointProfile as Pro_CalibrationPointProfileBase;
            }
        }
      
      
        /// <summary>
        /// 加载自动划分范围处理工具
        /// </summary>
        public override void InitAutoDividRangeTools(CalibrationProfileBase profile)
        {
            ProcessCalibrationProfile smc = profile as ProcessCalibrationProfile;

            if (smc == null)
                return;
            // The list is rebuilt from scratch each time, so calling this again never duplicates
            // ranges.
            PointProfile.AutoDividRangeInfos.Clear();

            // Existing points take priority over the configured counts. A point counts as positive
            // at or above zero and as negative at or below zero, so a point at exactly zero counts
            // in both. For example, points -5, 0, 5, 10 give posnum 3 and negnum 2.
            int posnum = (smc.Points != null && smc.Points.Count > 0) ?
                smc.Points.Where(t => t.SetPoint >= 0).Count() : smc.SetPointNumber;
            int negnum = (smc.Points != null && smc.Points.Count > 0) ?
                smc.Points.Where(t => t.SetPoint <= 0).Count() : smc.NegativeSetPointNumber;
            // A positive-negative range is split at zero. For example, LRV -100 and URV 100 give
            // -100..0 and 0..100. The last two arguments always pass the full URV and LRV span.
            if (smc.RangeType == Pro_RangeType.PositveNegative)
            {
                PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(
                    smc.InputSignalLRV, 0, smc.NegativeSetPointNumber, smc.InputSignalUnit, smc.InputSignalURV, smc.InputSignalLRV));
                PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(
                      0, smc.InputSignalURV, posnum, smc.InputSignalUnit, smc.InputSignalURV, smc.InputSignalLRV));

            }
            else if (smc.RangeType == Pro_RangeType.Positve)
                PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(
                    smc.InputSignalLRV, smc.InputSignalURV, posnum, smc.InputSignalUnit, smc.InputSignalURV, smc.InputSignalLRV));
            else if (smc.RangeType == Pro_RangeType.Negative)
                PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(
                    smc.InputSignalLRV, smc.InputSignalURV, smc.NegativeSetPointNumber, smc.InputSignalUnit, smc.InputSignalURV, smc.InputSignalLRV));
            // This runs even when no range type matched and the list stayed empty.
            AutoDividRangeToolChanged();
        }
        /// <summary>
        /// 加载范围划分处理工具
        /// </summary>
        public override void AddAutoDividRange()
        {
            // Adds one range that covers the whole input signal span with no point count. It
            // returns without change when the profile is not a Pro_CalibrationPointProfileBase.
            Pro_CalibrationPointProfileBase point = PointProfile as Pro_CalibrationPointProfileBase;

            if (point == null)
                return;
            PointProfile.AutoDividRangeInfos.Add(new AutoDividRangeInfo(
                   point.InputSignalLRV, point.InputSignalURV, null, point.InputSignalUnit, point.InputSignalURV, point.InputSignalLRV));
            AutoDividRangeToolChanged();
            // The points are recomputed so that they reflect the newly added range.
            GetPoints();
        }
        /// <summary>
        /// 获取Range
        /// </summary>
        public override void GetRange(CalibrationProfileBase profile)
        {
            ProcessCalibrationProfile smcfile = profile as ProcessCalibrationProfile;
               // For other profile types, Range keeps its previous value.
               if (smcfile != null)
            {
                PointProfile.Range = new PressureRange(smcfile.InputSignalLRV, smcfile.InputSignalURV, smcfile.InputSignalUnit);
            }
        }
    }

    /// <summary>
    /// A serializable point profile whose three input signal fields report changes through
    /// SetPropertyValue; the view models' constructors fill them from the calibration profile.
    /// </summary>
    [Serializable]
    public class Pro_CalibrationPointProfileBase : CalibrationPointProfileBase
    {
        private double _InputSignalLRV;
        /// <summary>
        /// 输入信号LRV
        /// </summary>
        public double InputSignalLRV
        {
            get { return _InputSignalLRV; }
            set { SetPropertyValue(ref _InputSignalLRV, value, () => InputSignalLRV); }
        }
        private double _InputSignalURV;
        /// <summary>
        /// 输入信号URV
        /// </summary>
        public double InputSignalURV
        {
            get { return _InputSignalURV; }
            set { SetPropertyValue(ref _InputSignalURV, value, () => InputSignalURV); }
        }
        private string _InputSignalUnit;
        /// <summary>
        /// 输入信号单位
        /// </summary>
        public string InputSignalUnit
        {
            get { return _InputSignalUnit; }
            set { SetPropertyValue(ref _InputSignalUnit, value, () => InputSignalUnit); }
        }
    }
}
