/*
 * Holds the setup for a switch calibration run over the range ProRangeDown to ProRangeUp in
 * ProRangeUnit, plus a selected CJCMode and a CJCValue. Setting a bound or the unit stores a fresh
 * ProRange text, which AutoDivideSetPoints needs before it will create any points. Both overloads
 * place the points strictly inside the range, then replace Points and TestProgramPoints with
 * collections sharing the same objects, which ToString lists with Cycles.
 * IsCalibrationModeConfigEnabled follows CanControllerAutoCalibration and
 * IsControllerAutoCalibration.
 */
using System;
using System.Collections.Generic;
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
    public class TCSwitchesCalibrationProfile : PressureCalibrationProfile, ITC_Compensate,IPro_Range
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
                // Writes false under the name IsCalibrationModeConfigEnabled after the flag
                // changes. That getter recomputes the value on each read, so this stored false
                // does not last.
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
                // As above, the false written here gives way to the value recomputed on the next
                // read of IsCalibrationModeConfigEnabled.
                this.SetPropertyValue(ref this._IsCalibrationModeConfigEnabled, false, "IsCalibrationModeConfigEnabled",true);
            }
        }

        private bool _IsCalibrationModeConfigEnabled = false;
        public bool IsCalibrationModeConfigEnabled
        {
            get 
            {
                // False only when both CanControllerAutoCalibration and
                // IsControllerAutoCalibration are true. Any other combination, such as Can false
                // and Is true, gives true.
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
            // ProRange returns the stored _ProRange, which stays null until ProRangeUp,
            // ProRangeDown or ProRangeUnit is set. Before that, the method returns an empty
            // collection and leaves Points and TestProgramPoints unchanged.
            if (string.IsNullOrEmpty(this.ProRange))
                return new ObservableCollection<CalibrationPointInfo>();
            ObservableCollection<CalibrationPointInfo> coll = new ObservableCollection<CalibrationPointInfo>();
            // Uses SetPointNumber + 1 gaps so neither bound becomes a point. Example: down 0, up
            // 100 and SetPointNumber 4 give spacing 20 and points 20, 40, 60, 80, numbered 1 to 4.
            double pressurespace = (ProRangeUp - ProRangeDown) / (this.SetPointNumber + 1);
            for (int i = 1; i <= this.SetPointNumber; i++)
            {
                // Each value is rounded through DecimalDigitsRound.RoundDouble45 with 4 digits and
                // takes ProRangeUnit as its unit.
                coll.Add(new Pro_SwitchCalibrationPointInfo()
                {
                    SetPoint = DecimalDigitsRound.RoundDouble45(ProRangeDown + pressurespace * i, 4),
                    SequenceNumber = i,
                    Unit = ProRangeUnit
                });
            }
            // Sequencing and rounding both act on coll before the copy below, so both target
            // collections see their effect.
            SequencingService.SetCollectionSequence(coll);

            RoundSetPoint(coll);

            // New collections replace the old ones, so holders of the former collections keep
            // stale entries. Both new collections share the same point objects as coll, so an edit
            // to one point shows everywhere.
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
            // Does not use config and repeats the steps of the overload without parameters.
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
            // Returns an empty string when Points is null or empty, or when Cycles is 0.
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
            // Example: Cycles 2 and points 20 and 40 give the localized cycles label, ":2;", three
            // spaces, then the set points label and ":20, 40".
            ret += string.Format("{0}:{1};   {2}:{3}", LanguageHelper.Instance.GetString("LANG_PROFILE_CYCLES"), Cycles, LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"), pointstring);
            return ret;
        }

        /// <summary>
        /// Lists the selectable modes, CJCMode_Inner and CJCMode_Fixed, in that order.
        /// </summary>
        private List<CJCMode> _CJCModeList = new List<CJCMode>() { CJCMode.CJCMode_Inner, CJCMode.CJCMode_Fixed };
        public List<CJCMode> CJCModeList
        {
            get
            {
                return _CJCModeList;
            }
            set
            {
                // Replaces the list directly, without SetPropertyValue as used by the other
                // setters here.
                _CJCModeList = value;
            }
        }

        /// <summary>
        /// Starts at CJCMode_Inner, the first entry of CJCModeList.
        /// </summary>
        private CJCMode _CJCMode = CJCMode.CJCMode_Inner;
        public CJCMode CJCModeSelected
        {
            get
            {
                return _CJCMode;
            }
            set
            {
                this.SetPropertyValue(ref _CJCMode, value, "CJCMode");
            }
        }

        private float _CJCValue;
        public float CJCValue
        {
            get
            {
                return _CJCValue;
            }
            set
            {
                this.SetPropertyValue(ref _CJCValue, value, "CJCValue");
            }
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
                // Stores the range text as (down～up)unit, so down 0, up 100 and unit kPa give
                // (0～100)kPa. The numbers use double.ToString and follow the current culture.
                this.SetPropertyValue(ref _ProRange, "(" + this.ProRangeDown.ToString() + "～" + this.ProRangeUp.ToString() + ")" + this.ProRangeUnit, "ProRange");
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
                // Returns only the stored text, so it reflects the last setter call among the
                // bounds and the unit.
                return _ProRange;
            }
        }
    }
}
