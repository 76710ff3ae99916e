/*
 * Holds calibration point data for switch-type instruments: a localized
 * normally-open/normally-closed state value, a point defined by a lower and upper step bound, a
 * single-set-point switch point, and a high/low switch point built on it. Each property setter
 * goes through the inherited SetPropertyValue. The Binding* strings hold the text form of values;
 * RefreshData parses them into numbers rounded to 7 decimal places. GetPointInfo and ToString turn
 * the values back into display text. Assigning Type on a switch point also sets
 * IsWorkPressureEanble and IsHighLowSetPoint.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    /// <summary>
    /// Pairs a state with display text. ToString ignores SwitchSettingStateStr and looks up the
    /// localized text for State on every call, so it follows the current language;
    /// SwitchSettingStateStr keeps whatever text was stored in it.
    /// </summary>
    [Serializable]
    public struct SwitchSettingState
    {
        public SwitchSettingStateEumu State { get; set; }
        public string SwitchSettingStateStr { get; set; }
        public override string ToString()
        {
            // Any State other than the two named cases gets the normally-open text.
            switch (State)
            {
                case SwitchSettingStateEumu.AlwaysOpenState:
                    return LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSFERFUNCTION_NORMALOPEN");
                case SwitchSettingStateEumu.AlwaysCloseState:
                    return LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSFERFUNCTION_NORMALCLOSE");
                default:
                    return LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSFERFUNCTION_NORMALOPEN");
            }
        }
        /// <summary>
        /// These static instances are initialized once, before their first use, so their
        /// SwitchSettingStateStr holds text in the language active at that moment.
        /// </summary>
        public static SwitchSettingState AlwaysOpen = new SwitchSettingState() { State = SwitchSettingStateEumu.AlwaysOpenState, SwitchSettingStateStr = LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSFERFUNCTION_NORMALOPEN") };
        public static SwitchSettingState AlwaysClose = new SwitchSettingState() { State = SwitchSettingStateEumu.AlwaysCloseState, SwitchSettingStateStr = LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSFERFUNCTION_NORMALCLOSE") };

    }

    /// <summary>
    /// A calibration point given as a lower and an upper bound, edited as text through the Binding
    /// properties and converted to numbers by RefreshData.
    /// </summary>
    [Serializable]
    public class StepRangeCalbrationPointInfo : CalibrationPointInfo
    {
        private double _StepRangeUp;
        private double _StepRangeDown;
        private String _BindingStepRangeUp;
        private String _BindingStepRangeDown;

        public StepRangeCalbrationPointInfo() { }
        /// <summary>
        /// Only the numeric bounds and the unit are set here; the Binding strings stay null until
        /// assigned, so GetPointInfo returns just "~" and RefreshData returns false.
        /// </summary>
        public StepRangeCalbrationPointInfo(double stepRangeUp, double stepRangeDown, string unit)
        {
            this.StepRangeUp = stepRangeUp;
            this.StepRangeDown = stepRangeDown;
            this.Unit = unit;
        }
        public virtual double StepRangeUp
        {
            get { return _StepRangeUp; }
            set { this.SetPropertyValue(ref _StepRangeUp, value, "StepRangeUp"); }
        }

        public virtual double StepRangeDown
        {
            get { return _StepRangeDown; }
            set { this.SetPropertyValue(ref _StepRangeDown, value, "StepRangeDown"); }
        }

        public virtual String BindingStepRangeUp
        {
            get { return _BindingStepRangeUp; }
            set { this.SetPropertyValue(ref _BindingStepRangeUp, value, "BindingStepRangeUp"); }
        }

        public virtual String BindingStepRangeDown
        {
            get { return _BindingStepRangeDown; }
            set { this.SetPropertyValue(ref _BindingStepRangeDown, value, "BindingStepRangeDown"); }
        }

        /// <summary>
        /// Both strings must parse, or the method returns false and leaves both bounds unchanged.
        /// Parsing uses the current culture. Example: "10.123456789" becomes 10.1234568.
        /// </summary>
        public override bool RefreshData()
        {
            double v1, v2;
            if (Double.TryParse(BindingStepRangeUp, out v1) && Double.TryParse(BindingStepRangeDown, out v2))
            {
                this.StepRangeUp = Math.Round(v1, 7);
                this.StepRangeDown = Math.Round(v2, 7);
                return true;
            }
            else
                return false;

        }
        /// <summary>
        /// The lower bound comes first, e.g. Down "0" and Up "5" give "0~5"; a null string adds
        /// nothing.
        /// </summary>
        public override String GetPointInfo()
        {
            return BindingStepRangeDown + "~" + BindingStepRangeUp;
        }
    }

    /// <summary>
    /// A switch point with one set point. Double fields that start as NaN mean "not set", so checks
    /// for an unset value need double.IsNaN, because NaN never equals itself.
    /// </summary>
    [Serializable]
    public class SwitchCalibrationPointInfo : CalibrationPointInfo
    {
        private double _SetPointTolerance = Double.NaN;

        private PressureRange _MaxValidSetPointToleranceRange;//设定点的公差的最大范围

        /// <summary>
        /// The parameterless and base(setPoint) constructors keep these dead-band defaults of 1 and
        /// 2; the four-argument constructor replaces them.
        /// </summary>
        private double _DeadBandMin = 1d;
        private double _DeadBandMax = 2d;
        private double _LowControlSlewrateValue = Double.NaN;

        private double _ChangeRateLow = Double.NaN;
        private double _ChangeRateHigh = Double.NaN;
        private PressureRange _MaxValidChangeRateRange;//压力变化率的最大范围

        private double _WorkPressure = 0d;

        private bool _IsWorkPressureEanble = false;

        /// <summary>
        /// 开关高低值
        /// </summary>
        private bool _IsHighLowSetPoint;

        public SwitchCalibrationPointInfo()
        {
        }

        /// <summary>
        /// Type is assigned last, and its setter also sets IsWorkPressureEanble and, when the type
        /// changes, IsHighLowSetPoint.
        /// </summary>
        public SwitchCalibrationPointInfo(double setPoint, double deadBandMin, double deadBandMax, PressureSwitchSetPointControlType type)
        {
            this.SetPoint = setPoint;

            this.DeadBandMin = deadBandMin;
            this.DeadBandMax = deadBandMax;
            this.Type = type;
        }


        /// <summary>
        /// Type stays at the High default. The field initializer does not run the setter, so
        /// IsWorkPressureEanble and IsHighLowSetPoint stay false, which is what the setter would
        /// give for High.
        /// </summary>
        public SwitchCalibrationPointInfo(double setPoint)
            : base(setPoint)
        {
        }
        public double SetPointTolerance
        {
            get { return _SetPointTolerance; }
            set { SetPropertyValue(ref _SetPointTolerance, value, () => SetPointTolerance); }
        }

        public PressureRange MaxValidSetPointToleranceRange
        {
            get { return _MaxValidSetPointToleranceRange; }
            set { this.SetPropertyValue(ref _MaxValidSetPointToleranceRange, value, () => MaxValidSetPointToleranceRange); }
        }

        public double DeadBandMin
        {
            get { return _DeadBandMin; }
            set { this.SetPropertyValue(ref _DeadBandMin, value, "DeadBandMin"); }
        }
        public double DeadBandMax
        {
            get { return _DeadBandMax; }
            set { this.SetPropertyValue(ref _DeadBandMax, value, "DeadBandMax"); }
        }
        public double LowControlSlewrateValue
        {
            get { return _LowControlSlewrateValue; }
            set { SetPropertyValue(ref _LowControlSlewrateValue, value, () => LowControlSlewrateValue); }
        }


        public double ChangeRateLow
        {
            get { return _ChangeRateLow; }
            set { this.SetPropertyValue(ref _ChangeRateLow, value, "ChangeRateLow"); }
        }
        public double ChangeRateHigh
        {
            get { return _ChangeRateHigh; }
            set { this.SetPropertyValue(ref _ChangeRateHigh, value, "ChangeRateHigh"); }
        }
        public PressureRange MaxValidChangeRateRange
        {
            get { return _MaxValidChangeRateRange; }
            set { this.SetPropertyValue(ref _MaxValidChangeRateRange, value, () => MaxValidChangeRateRange); }
        }


        public double WorkPressure
        {
            get { return _WorkPressure; }
            set { this.SetPropertyValue(ref _WorkPressure, value, "WorkPressure"); }
        }

        public bool IsWorkPressureEanble
        {
            get { return _IsWorkPressureEanble; }
            set { this.SetPropertyValue(ref _IsWorkPressureEanble, value, "IsWorkPressureEanble"); }
        }

        private PressureSwitchSetPointControlType _Type = PressureSwitchSetPointControlType.High;

        public PressureSwitchSetPointControlType Type
        {
            get
            {
                // The getter rebuilds the value from the stored ID through Parse rather than
                // returning the stored object itself.
                return PressureSwitchSetPointControlType.Parse(_Type.ID);
            }
            set
            {
                // This runs on every assignment, even when Type does not change: the flag is true
                // only for Low.
                if (value == PressureSwitchSetPointControlType.Low)
                    IsWorkPressureEanble = true;
                else
                    IsWorkPressureEanble = false;

                // IsHighLowSetPoint is derived again only when SetPropertyValue returns true, so
                // assigning the current Type leaves it unchanged.
                if (this.SetPropertyValue(ref _Type, value, "Type"))
                {
                    this.IsHighLowSetPoint = (value == PressureSwitchSetPointControlType.HighAndLow);
                }
            }
        }


        public bool IsHighLowSetPoint
        {
            get { return _IsHighLowSetPoint; }
            set { SetPropertyValue(ref _IsHighLowSetPoint, value, () => IsHighLowSetPoint); }
        }
        /// <summary>
        /// Each read returns the result of a fresh call to the static items method.
        /// </summary>
        public List<PressureSwitchSetPointControlType> PressureSwitchSetPointControlTypeList
        {
            get { return DomainModel.PressureSwitchSetPointControlType.GetPressureSwitchSetPointControlTypetems(); }
        }

        /// <summary>
        /// The Type text, then the set point with the unit right after it, e.g. SetPoint 10 and
        /// Unit "kPa" give "&lt;type&gt;, 10kPa".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}, {1}{2}", Type, SetPoint, Unit);
        }
    }



    /// <summary>
    /// 压力开关高低值
    /// </summary>
    [Serializable]
    public class PressureSwitchHighLowCalibrationPointInfo : SwitchCalibrationPointInfo
    {
        public PressureSwitchHighLowCalibrationPointInfo() { }

        /// <summary>
        /// Copies the base and switch fields from a plain switch point. The high/low fields keep
        /// their defaults: NaN tolerances and slew rates, and empty change-rate ranges.
        /// </summary>
        public PressureSwitchHighLowCalibrationPointInfo(SwitchCalibrationPointInfo switchCalibrationPointInfo)
        {
            this.SetPoint = switchCalibrationPointInfo.SetPoint;
            this.BindingSetPoint = switchCalibrationPointInfo.BindingSetPoint;
            this.InnerID = switchCalibrationPointInfo.InnerID;
            this.IsCalibrating = switchCalibrationPointInfo.IsCalibrating;
            this.IsCommonPoint = switchCalibrationPointInfo.IsCommonPoint;
            this.IsCurrent = switchCalibrationPointInfo.IsCurrent;
            this.IsDescEnabled = switchCalibrationPointInfo.IsDescEnabled;
            this.IsEnabled = switchCalibrationPointInfo.IsEnabled;
            this.IsFinished = switchCalibrationPointInfo.IsFinished;
            this.SequenceNumber = switchCalibrationPointInfo.SequenceNumber;
            this.Unit = switchCalibrationPointInfo.Unit;

            this.ChangeRateHigh = switchCalibrationPointInfo.ChangeRateHigh;
            this.ChangeRateLow = switchCalibrationPointInfo.ChangeRateLow;
            this.DeadBandMax = switchCalibrationPointInfo.DeadBandMax;
            this.DeadBandMin = switchCalibrationPointInfo.DeadBandMin;
            this.IsHighLowSetPoint = switchCalibrationPointInfo.IsHighLowSetPoint;
            this.IsWorkPressureEanble = switchCalibrationPointInfo.IsWorkPressureEanble;
            this.SetPointTolerance = switchCalibrationPointInfo.SetPointTolerance;
            // Type is copied after IsWorkPressureEanble and IsHighLowSetPoint, so its setter sets
            // IsWorkPressureEanble again from the type. When the type differs from the default
            // High, the setter also sets IsHighLowSetPoint again.
            this.Type = switchCalibrationPointInfo.Type;
            this.WorkPressure = switchCalibrationPointInfo.WorkPressure;
        }

        /// <summary>
        /// A single BindingSetPoint takes priority. If it is empty, both sides must be present,
        /// giving e.g. "20/10" for high 20 and low 10. Otherwise the null or empty BindingSetPoint
        /// is returned.
        /// </summary>
        public override string GetPointInfo()
        {
            if (!string.IsNullOrEmpty(this.BindingSetPoint))
            {
                return this.BindingSetPoint;
            }
            else if (!string.IsNullOrEmpty(this.BindingLowSetPoint) && !string.IsNullOrEmpty(this.BindingHighSetPoint))
            {
                return BindingHighSetPoint + "/" + BindingLowSetPoint;
            }
            else
            {
                return this.BindingSetPoint;
            }
        }

        /// <summary>
        /// Each side (high and low) has the same group of fields as the single set point: value,
        /// text form, tolerance, slew rate and change-rate range.
        /// </summary>
        private double _HighSetPoint;
        private String _BindingHighSetPoint;

        private double _HighSetPointTolerance = Double.NaN;

        private double _HighSetPointLowControlSlewrateValue = Double.NaN;
        private PressureRange _HighSetPointChangeRateRange = PressureRange.Empty;

        public double HighSetPoint
        {
            get { return _HighSetPoint; }
            set
            {
                // After the value is set, the text form is always written from the number, even
                // when the value did not change; NaN becomes "NaN".
                this.SetPropertyValue(ref _HighSetPoint, value, () => HighSetPoint);
                BindingHighSetPoint = value.ToString();
            }
        }

        public String BindingHighSetPoint
        {
            get { return _BindingHighSetPoint; }
            set { this.SetPropertyValue(ref _BindingHighSetPoint, value, () => BindingHighSetPoint); }
        }

        public double HighSetPointTolerance
        {
            get { return _HighSetPointTolerance; }
            set { SetPropertyValue(ref _HighSetPointTolerance, value, () => HighSetPointTolerance); }
        }

        public double HighSetPointLowControlSlewrateValue
        {
            get { return _HighSetPointLowControlSlewrateValue; }
            set { SetPropertyValue(ref _HighSetPointLowControlSlewrateValue, value, () => HighSetPointLowControlSlewrateValue); }
        }

        public PressureRange HighSetPointChangeRateRange
        {
            get { return _HighSetPointChangeRateRange; }
            set { this.SetPropertyValue(ref _HighSetPointChangeRateRange, value, () => HighSetPointChangeRateRange); }
        }

        private double _LowSetPoint;

        private String _BindingLowSetPoint;

        private double _LowSetPointTolerance = Double.NaN;

        private double _LowSetPointLowControlSlewrateValue = Double.NaN;
        private PressureRange _LowSetPointChangeRateRange = PressureRange.Empty;

        public double LowSetPoint
        {
            get { return _LowSetPoint; }
            set
            {
                // After the value is set, the low text form is always rewritten from the number,
                // the same way as on the high side.
                this.SetPropertyValue(ref _LowSetPoint, value, () => LowSetPoint);
                BindingLowSetPoint = value.ToString();
            }
        }

        public String BindingLowSetPoint
        {
            get { return _BindingLowSetPoint; }
            set { this.SetPropertyValue(ref _BindingLowSetPoint, value, () => BindingLowSetPoint); }
        }

        public double LowSetPointTolerance
        {
            get { return _LowSetPointTolerance; }
            set { SetPropertyValue(ref _LowSetPointTolerance, value, () => LowSetPointTolerance); }
        }

        public double LowSetPointLowControlSlewrateValue
        {
            get { return _LowSetPointLowControlSlewrateValue; }
            set { SetPropertyValue(ref _LowSetPointLowControlSlewrateValue, value, () => LowSetPointLowControlSlewrateValue); }
        }

        public PressureRange LowSetPointChangeRateRange
        {
            get { return _LowSetPointChangeRateRange; }
            set { this.SetPropertyValue(ref _LowSetPointChangeRateRange, value, () => LowSetPointChangeRateRange); }
        }

        /// <summary>
        /// Always returns true. A string that fails to parse sets its value to NaN instead of
        /// keeping the old one. Because the HighSetPoint and LowSetPoint setters write their
        /// Binding text back, unparsable text such as "abc" is replaced by the text of NaN.
        /// "12.34567891" becomes 12.3456789 and reads back as "12.3456789".
        /// </summary>
        public override bool RefreshData()
        {
            double v2;
            if (double.TryParse(this.BindingSetPoint, out v2))
            {
                this.SetPoint = Math.Round(v2, 7);
            }
            else
            {
                this.SetPoint = double.NaN;
            }
            this.HighSetPoint = double.TryParse(this.BindingHighSetPoint, out v2) ? Math.Round(v2, 7) : double.NaN;
            this.LowSetPoint = double.TryParse(this.BindingLowSetPoint, out v2) ? Math.Round(v2, 7) : double.NaN;
            // Sets both change-rate ranges to the unit parsed from this point's Unit string, so
            // they match the point's current unit.
            this.HighSetPointChangeRateRange.Unit = PressureUnit.Parse(Unit);
            this.LowSetPointChangeRateRange.Unit = PressureUnit.Parse(Unit);
            return true;
        }

        //获取一组校准点的输出
        public override string ToString()
        {
            // High and Low show the single set point. HighAndLow and any other type show the range
            // with the low value first, e.g. low 10, high 20 and Unit "bar" give "<type>,
            // (10~20)bar".
            if (Type == PressureSwitchSetPointControlType.High)
            {
                return String.Format("{0}, {1}{2}", Type, SetPoint, Unit);
            }
            else if (Type == PressureSwitchSetPointControlType.Low)
            {
                return String.Format("{0}, {1}{2}", Type, SetPoint, Unit);
            }
            else if (Type == PressureSwitchSetPointControlType.HighAndLow)
            {
                return String.Format("{0}, ({1}~{2}){3}", Type, LowSetPoint, HighSetPoint, Unit);
            }
            else
            {
                return String.Format("{0}, ({1}~{2}){3}", Type, LowSetPoint, HighSetPoint, Unit);
            }
        }
    }

}
