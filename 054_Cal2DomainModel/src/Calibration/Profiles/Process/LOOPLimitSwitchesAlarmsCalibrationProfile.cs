/*
 * Keeps a process range as lower value, upper value and unit, places switch set points strictly
 * inside that range, and formats a summary of cycles and set points. AutoDivideSetPoints reads
 * ProRangeDown, ProRangeUp and ProRangeUnit, creates switch points, passes them through
 * SequencingService and RoundSetPoint, and puts the same objects into both TestProgramPoints and
 * Points. Each of the three range setters rebuilds the range text after storing its new value. The
 * two controller auto-calibration flags feed IsCalibrationModeConfigEnabled, which is worked out
 * again on every read.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Collections.ObjectModel;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    /// <summary>
    /// 环路开关量校准项
    /// </summary>
    [Serializable]
    public class LOOPLimitSwitchesAlarmsCalibrationProfile : ProcessCalibrationProfile, IPro_Range
    {
        #region 成员变量
        private bool _IsOneProcess;
        private bool _IsCustomChangeRateRange;  //是否设置了自定义压力月速度范围
        private bool _IsManual;
        private bool _IsControllerAutoCalibration;
        /// <summary>
        /// Starts at 5 until a caller sets another value.
        /// </summary>
        private double _ControllerAutoCalibrationSwitchToleranceDivide = 5;
        private bool _CanControllerAutoCalibration;//一体化开关时，影响“控制器进入自动调校模式”的可设置性
        private bool _IsCalibrationModeConfigEnabled;
        private double _ProRangeUp;
        private double _ProRangeDown;
        private string _ProRangeUnit;
        /// <summary>
        /// Written by the three range setters; the ProRange getter builds its own text and does not
        /// read this field.
        /// </summary>
        private string _ProRange;
        #endregion

        #region Properties
        /// <summary>
        /// A plain auto-property, so unlike the other properties it does not go through
        /// SetPropertyValue when assigned.
        /// </summary>
        public PressureRange Range { get; set; }
      
        public bool IsOneProcess 
        {
            get { return _IsOneProcess; }
            set { SetPropertyValue<bool>(ref _IsOneProcess, value, "IsOneProcess"); }
        }
        public bool IsCustomChangeRateRange
        {
            get { return _IsCustomChangeRateRange; }
            set { SetPropertyValue<bool>(ref _IsCustomChangeRateRange, value, "IsCustomChangeRateRange"); }
        }
        public bool IsManual
        {
            get { return _IsManual; }
            set { SetPropertyValue<bool>(ref _IsManual, value, "IsManual"); }
        }
        public bool IsControllerAutoCalibration
        {
            get { return _IsControllerAutoCalibration; }
            set 
            {
                // After storing the flag, writes false into the enabled field under the
                // IsCalibrationModeConfigEnabled name; readers never see that stored false, since
                // the getter recomputes the value from both flags.
                SetPropertyValue<bool>(ref _IsControllerAutoCalibration, value, "IsControllerAutoCalibration");
                SetPropertyValue<bool>(ref _IsCalibrationModeConfigEnabled, false, "IsCalibrationModeConfigEnabled", true);
            }
        }
        public bool CanControllerAutoCalibration
        {
            get { return _CanControllerAutoCalibration; }
            set
            {
                // Touches IsCalibrationModeConfigEnabled the same way as
                // IsControllerAutoCalibration does, because that value depends on both flags.
                SetPropertyValue<bool>(ref _CanControllerAutoCalibration, value, "CanControllerAutoCalibration");
                SetPropertyValue<bool>(ref _IsCalibrationModeConfigEnabled, false, "IsCalibrationModeConfigEnabled", true);
            }
        }

        /// <summary>
        /// Read-only and recomputed on each read: false only when CanControllerAutoCalibration and
        /// IsControllerAutoCalibration are both true, and true in the other three cases. The result
        /// is also written back to the field.
        /// </summary>
        public bool IsCalibrationModeConfigEnabled
        {
            get
            {
                _IsCalibrationModeConfigEnabled = (!CanControllerAutoCalibration) || (!IsControllerAutoCalibration);

                return _IsCalibrationModeConfigEnabled;
            }
        }
        public double ControllerAutoCalibrationSwitchToleranceDivide 
        {
            get { return _ControllerAutoCalibrationSwitchToleranceDivide; }
            set { SetPropertyValue<double>(ref _ControllerAutoCalibrationSwitchToleranceDivide, value, "ControllerAutoCalibrationSwitchToleranceDivide"); }
        }
        #endregion

        #region Override

        /// <summary>
        /// Places SetPointNumber points strictly between the bounds, never on them. Points and
        /// TestProgramPoints are replaced with new collections that hold the same point objects as
        /// the returned list, so an edit to one point shows in all three.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            if (string.IsNullOrEmpty(ProRange))
                return new ObservableCollection<CalibrationPointInfo>();

            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();


            // Splits the range into SetPointNumber + 1 gaps, e.g. 0..100 with 3 points gives a
            // step of 25 and set points 25, 50, 75. With 0 points the loop adds nothing and both
            // collections end up empty; a lower bound above the upper one gives a negative step
            // and falling points.
            double step = (ProRangeUp - ProRangeDown) / (SetPointNumber + 1);

            for (int i = 1; i <= SetPointNumber; i++)
            {
                // Each set point is rounded to 4 decimals with DecimalDigitsRound.RoundDouble45
                // and numbered from 1 in creation order before the later steps run.
                points.Add(new Pro_SwitchCalibrationPointInfo()
                {
                    SetPoint = DecimalDigitsRound.RoundDouble45((ProRangeDown + step * i), 4),
                    SequenceNumber = i,
                    Unit = ProRangeUnit,
                });
            }
            // Sequencing runs before rounding here; the overload taking a configuration runs them
            // the other way round.
            SequencingService.SetCollectionSequence(points);
            RoundSetPoint(points);
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            Points = new ObservableCollection<CalibrationPointInfo>();
            foreach (Pro_SwitchCalibrationPointInfo p in points)
            {
                this.TestProgramPoints.Add(p);
                this.Points.Add(p);
            }
            return points;
        }

        /// <summary>
        /// Builds the same set points from the process range as the parameterless overload and
        /// replaces both collections in the same way.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            if (string.IsNullOrEmpty(ProRange))
                return new ObservableCollection<CalibrationPointInfo>();

            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();


            double step = (ProRangeUp - ProRangeDown) / (SetPointNumber + 1);

            for (int i = 1; i <= SetPointNumber; i++)
            {
                points.Add(new Pro_SwitchCalibrationPointInfo()
                {
                    SetPoint = DecimalDigitsRound.RoundDouble45((ProRangeDown + step * i), 4),
                    SequenceNumber = i,
                    Unit = ProRangeUnit,
                });
            }

            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            Points = new ObservableCollection<CalibrationPointInfo>();
            // Rounding runs before sequencing here, the reverse of the parameterless overload.
            RoundSetPoint(points);
            SequencingService.SetCollectionSequence(points);
            foreach (Pro_SwitchCalibrationPointInfo p in points)
            {
                this.TestProgramPoints.Add(p);
                this.Points.Add(p);
            }
            return points;
        }

        /// <summary>
        /// Returns an empty string unless there are points, a division method and a non-zero cycle
        /// count. Otherwise it gives the cycles label and count, then the set-points label and the
        /// BindingSetPoint values joined by ", ", e.g. 3 cycles with 25, 50, 75 gives
        /// "&lt;cycles&gt;:3;   &lt;set points&gt;:25, 50, 75".
        /// </summary>
        public override string ToString()
        {
            if (Points == null || Points.Count == 0 || DivisionMethod == null || Cycles == 0)
                return string.Empty;

            string setpoints = string.Empty;
            for (int i = 0; i < Points.Count; i++)
            {
                // The first value starts the list and each later one is appended after a comma, so
                // no separator is left trailing.
                if (i == 0)
                    setpoints = Points[i].BindingSetPoint.ToString();
                else
                    setpoints = setpoints + ", " + Points[i].BindingSetPoint.ToString();
            }
            string str = string.Empty;

            // Labels are looked up through LanguageHelper on each call, so the text follows the
            // language in use at that moment.
            str += string.Format("{0}:{1};   {2}:{3}",
              LanguageHelper.Instance.GetString("LANG_PROFILE_CYCLES"), Cycles,
              LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"), setpoints);

            return str;
        }
        #endregion
        #region Properties
        public double ProRangeUp
        {
            get
            {
                return _ProRangeUp;
            }
            set
            {
                // Stores the new bound first so the rebuilt text reads it; each range setter
                // rebuilds the same way, e.g. 0, 1.6 and "MPa" give "(0～1.6)MPa".
                SetPropertyValue<double>(ref _ProRangeUp, value, "ProRangeUp");
                SetPropertyValue<string>(ref _ProRange,
                    "(" + ProRangeDown.ToString() + "～" + ProRangeUp.ToString() + ")" + ProRangeUnit,
                   "ProRange");
            }
        }

        public double ProRangeDown
        {
            get
            {
                return _ProRangeDown;
            }
            set
            {
                SetPropertyValue<double>(ref _ProRangeDown, value, "ProRangeDown");
                SetPropertyValue<string>(ref _ProRange,
                    "(" + ProRangeDown.ToString() + "～" + ProRangeUp.ToString() + ")" + ProRangeUnit,
                    "ProRange");
            }
        }

        public string ProRangeUnit
        {
            get
            {
                return _ProRangeUnit;
            }
            set
            {
                // A null unit leaves nothing after the closing bracket, since concatenating null
                // adds an empty string.
                SetPropertyValue<string>(ref _ProRangeUnit, value, "ProRangeUnit");
                SetPropertyValue<string>(ref _ProRange,
                    "(" + ProRangeDown.ToString() + "～" + ProRangeUp.ToString() + ")" + ProRangeUnit,
                    "ProRange");
            }
        }

        /// <summary>
        /// Built from the current bounds and unit on each read, so it follows them even when
        /// _ProRange lags behind.
        /// </summary>
        public string ProRange
        {
            get
            {
                return "(" + ProRangeDown.ToString() + "～" + ProRangeUp.ToString() + ")" + ProRangeUnit;
            }
        }

        #endregion

    }
}
