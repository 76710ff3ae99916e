/*
 * Holds the setup for a switch calibration run over the range ProRangeDown to ProRangeUp in
 * ProRangeUnit, and turns that range into evenly spaced set points. Each range setter rebuilds the
 * ProRange text. Both AutoDivideSetPoints overloads create points inside the range, then replace
 * Points and TestProgramPoints with collections that share those point objects. ToString reports
 * Cycles and the points. Two flags, CanControllerAutoCalibration and IsControllerAutoCalibration,
 * decide IsCalibrationModeConfigEnabled.
 */
using System;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Core.Services;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    /// <summary>
    /// 三地压点向上通用的（设定点）校准器量程覆盖，部分重写。
    /// </summary>
    [Serializable]
    public class RTDSwitchesCalibrationProfile : PressureCalibrationProfile, IPro_Range
    {
        private double _ControllerAutoCalibrationSwitchToleranceDivide = 5.0;
        public double ControllerAutoCalibrationSwitchToleranceDivide
        {
            get { return _ControllerAutoCalibrationSwitchToleranceDivide; }
            set
            {
                this.SetPropertyValue(ref _ControllerAutoCalibrationSwitchToleranceDivide, value, "ControllerAutoCalibrationSwitchToleranceDivide");
            }
        }

        private bool _IsOneProcess;
        public bool IsOneProcess
        {
            get { return this._IsOneProcess; }
            set
            {
                this.SetPropertyValue(ref this._IsOneProcess, value, "IsOneProcess");
            }
        }

        private bool _IsCustomChangeRateRange;
        public bool IsCustomChangeRateRange
        {
            get { return this._IsCustomChangeRateRange; }
            set
            {
                this.SetPropertyValue(ref this._IsCustomChangeRateRange, value, "IsCustomChangeRateRange");
            }
        }

        private bool _IsManual;
        public bool IsManual
        {
            get { return this._IsManual; }
            set
            {
                this.SetPropertyValue(ref this._IsManual, value, "IsManual");
            }
        }

        private bool _IsControllerAutoCalibration;
        public bool IsControllerAutoCalibration
        {
            get { return this._IsControllerAutoCalibration; }
            set
            {
                this.SetPropertyValue(ref this._IsControllerAutoCalibration, value, "IsControllerAutoCalibration");
                // Writes false under the name IsCalibrationModeConfigEnabled after this flag
                // changes. The stored value does not last, because that getter recomputes it from
                // both flags on every read.
                this.SetPropertyValue(ref this._IsCalibrationModeConfigEnabled, false, "IsCalibrationModeConfigEnabled",true);
            }
        }

        private bool _CanControllerAutoCalibration;
        public bool CanControllerAutoCalibration
        {
            get { return this._CanControllerAutoCalibration; }
            set
            {
                this.SetPropertyValue(ref this._CanControllerAutoCalibration, value, "CanControllerAutoCalibration");
                // As in IsControllerAutoCalibration, the false written here is replaced the next
                // time IsCalibrationModeConfigEnabled is read.
                this.SetPropertyValue(ref this._IsCalibrationModeConfigEnabled, false, "IsCalibrationModeConfigEnabled", true);
            }
        }

        private bool _IsCalibrationModeConfigEnabled = false;
        public bool IsCalibrationModeConfigEnabled
        {
            get 
            {
                // True unless both CanControllerAutoCalibration and IsControllerAutoCalibration
                // are true. For example, Can true and Is false gives true, while both true gives
                // false.
                this._IsCalibrationModeConfigEnabled = !this.CanControllerAutoCalibration||(!this.IsControllerAutoCalibration);
                return this._IsCalibrationModeConfigEnabled; 
            }
        }
        /// <summary>
        /// 重写了 正压或负压校准：
        /// 第一步：生成自动分度的假的校准点集合（ 从Profile的量程、分度数、上或下压点 生成 ）；
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            if (string.IsNullOrEmpty(this.ProRange))
                return new ObservableCollection<CalibrationPointInfo>();
            ObservableCollection<CalibrationPointInfo> coll = new ObservableCollection<CalibrationPointInfo>();
            // Splits the range into SetPointNumber + 1 gaps, so the points fall strictly inside it
            // and neither bound is used. Example: down 0, up 100 and SetPointNumber 4 give a
            // spacing of 20 and points 20, 40, 60, 80, numbered 1 to 4. With SetPointNumber 0 the
            // loop does not run, and Points and TestProgramPoints end up empty.
            double pressurespace = (ProRangeUp - ProRangeDown) / (this.SetPointNumber + 1);
            for (int i = 1; i <= this.SetPointNumber; i++)
            {
                // Each value is passed through DecimalDigitsRound.RoundDouble45 with 4 digits and
                // takes ProRangeUnit as its unit.
                coll.Add(new Pro_SwitchCalibrationPointInfo()
                {
                    SetPoint = DecimalDigitsRound.RoundDouble45(ProRangeDown + pressurespace * i, 4),
                    SequenceNumber = i,
                    Unit = ProRangeUnit
                });
            }
            // The sequencing and rounding calls both act on coll before any point is copied. The
            // target collections therefore get the points as those calls leave them.
            SequencingService.SetCollectionSequence(coll);

            RoundSetPoint(coll);

            // New collections replace the old ones instead of being cleared, so a caller holding
            // the former Points or TestProgramPoints keeps the old entries. The new collections
            // hold the same objects as coll, so an edit to one point shows in all three.
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            Points = new ObservableCollection<CalibrationPointInfo>();
            foreach (var point in coll)
            {
                TestProgramPoints.Add(point);
                Points.Add(point);
            }


            return coll;
        }

        /// <summary>
        /// 重写了 正压或负压校准：
        /// 第一步：生成自动分度的假的校准点集合（ 从Profile的量程、分度数、上或下压点 生成 ）；
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(Cal2.DomainModel.TestConfiguration.UUTConfiguration config)
        {
            // Does not read config and takes the same steps as the overload without parameters, so
            // both give identical points.
            if (string.IsNullOrEmpty(this.ProRange))
                return new ObservableCollection<CalibrationPointInfo>();
            ObservableCollection<CalibrationPointInfo> coll = new ObservableCollection<CalibrationPointInfo>();
            double pressurespace = (ProRangeUp - ProRangeDown) / (this.SetPointNumber + 1);
            for (int i = 1; i <= this.SetPointNumber; i++)
            {
                coll.Add(new Pro_SwitchCalibrationPointInfo()
                {
                    SetPoint = DecimalDigitsRound.RoundDouble45(ProRangeDown + pressurespace * i, 4),
                    SequenceNumber = i,
                    Unit = ProRangeUnit
                });
            }
            SequencingService.SetCollectionSequence(coll);

            RoundSetPoint(coll);

            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            Points = new ObservableCollection<CalibrationPointInfo>();
            foreach (var point in coll)
            {
                TestProgramPoints.Add(point);
                Points.Add(point);
            }


            return coll;
        }

        public override string ToString()
        {
            // Returns an empty string when there are no points or Cycles is 0, even if the other
            // value is set.
            if (Points == null || Points.Count == 0 || Cycles == 0) return string.Empty;
            string pointstring = string.Empty;
            for (int i = 0; i < Points.Count; i++)
            {
                if (i == 0)
                    pointstring = Points[i].BindingSetPoint.ToString();
                else
                    pointstring += ", " + Points[i].BindingSetPoint.ToString();
            }
            string ret = string.Empty;
            // Example: Cycles 3 with points 20 and 40 gives the localized cycles label, ":3;",
            // three spaces, then the set points label and ":20, 40".
            ret += string.Format("{0}:{1};   {2}:{3}", LanguageHelper.Instance.GetString("LANG_PROFILE_CYCLES"), Cycles, LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"), pointstring);
            return ret;
        }




        private double _ProRangeUp;
        public double ProRangeUp
        {
            get
            {
                return _ProRangeUp;
            }
            set
            {
                this.SetPropertyValue(ref _ProRangeUp, value, "ProRangeUp");
                // Rebuilds the range text as (down～up)unit, so down 0, up 100 and unit kPa give
                // (0～100)kPa. The numbers come from double.ToString, so their format follows the
                // current culture.
                this.SetPropertyValue(ref _ProRange,"("+this.ProRangeDown.ToString()+"～"+this.ProRangeUp.ToString()+")"+this.ProRangeUnit , "ProRange");
            }
        }
        private double _ProRangeDown;
        public double ProRangeDown
        {
            get
            {
                return _ProRangeDown;
            }
            set
            {
                this.SetPropertyValue(ref _ProRangeDown, value, "ProRangeDown");
                this.SetPropertyValue(ref _ProRange, "(" + this.ProRangeDown.ToString() + "～" + this.ProRangeUp.ToString() + ")" + this.ProRangeUnit, "ProRange");
            }
        }

        private string _ProRangeUnit;
        public string ProRangeUnit
        {
            get
            {
                return _ProRangeUnit;
            }
            set
            {
                this.SetPropertyValue(ref _ProRangeUnit, value, "ProRangeUnit");
                // A null unit leaves the text ending at the closing bracket, for example (0～100).
                this.SetPropertyValue(ref _ProRange, "(" + this.ProRangeDown.ToString() + "～" + this.ProRangeUp.ToString() + ")" + this.ProRangeUnit, "ProRange");
            }
        }

        private string _ProRange;
        public string ProRange
        {
            get
            {
                // Builds the text from the current bounds and unit on every read instead of
                // returning _ProRange.
                return "(" + this.ProRangeDown.ToString() + "～" + this.ProRangeUp.ToString() + ")" + this.ProRangeUnit;
            }
        }
    }
}
