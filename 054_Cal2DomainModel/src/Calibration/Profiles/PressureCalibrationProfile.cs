using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DomainModel.Calibration.Profiles
{
    /// <summary>
    /// The attribute marks the profile's fields for serialization, including both backing fields
    /// behind CalibrationMethod and IsConverselyCalibration.
    /// </summary>
    [Serializable]
    public class PressureCalibrationProfile : CalibrationProfileBase
    {
        private PressureRange _Range;

        public PressureRange Range
        {
            get { return _Range; }
            set
            {
                this.SetPropertyValue(ref _Range, value, () => Range);
                // IsComRange is computed from Range and has no setter, so replacing Range has to
                // raise its notification explicitly, or bound views would keep the old value.
                this.RaisePropertyChanged(() => IsComRange);
            }
        }

        /// <summary>
        /// Defaults to true; it only shows up in ToString output, and only for the gauge types
        /// listed there.
        /// </summary>
        private bool _IsTapping = true;

        public bool IsTapping
        {
            get { return _IsTapping; }
            set
            {
                this.SetPropertyValue(ref _IsTapping, value, () => IsTapping);
            }
        }

        /// <summary>
        /// Master switch for RequiredExecuteOverPressure, and for positive points in
        /// RequiredExecuteOverPressureOfJJG; the constructor sets it to false.
        /// </summary>
        private bool _IsOverPressure;

        public bool IsOverPressure
        {
            get { return _IsOverPressure; }
            set
            {
                this.SetPropertyValue(ref _IsOverPressure, value, () => IsOverPressure);
            }
        }

        /// <summary>
        /// Read only by RequiredExecuteOverPressureOfJJG, where it enables the over-pressure step
        /// at the lowest negative point of a compound range, even when IsOverPressure is off.
        /// </summary>
        private bool _IsOverPressure2;

        public bool IsOverPressure2
        {
            get { return _IsOverPressure2; }
            set
            {
                this.SetPropertyValue(ref _IsOverPressure2, value, () => IsOverPressure2);
            }
        }

        private bool _IsSwitchMeasureMode = false;

        public bool IsSwitchMeasureMode
        {
            get { return _IsSwitchMeasureMode; }
            set
            {
                this.SetPropertyValue(ref _IsSwitchMeasureMode, value, () => IsSwitchMeasureMode);
            }
        }

        private bool _IsCheckStability;

        public bool IsCheckStability
        {
            get { return _IsCheckStability; }
            set
            {
                this.SetPropertyValue(ref _IsCheckStability, value, () => IsCheckStability);
            }
        }

        private bool _ShowStability;

        public bool ShowStability
        {
            get { return _ShowStability; }
            set { this.SetPropertyValue(ref _ShowStability, value, () => ShowStability); }
        }

        /// <summary>
        /// Raw stored method; the getter may report a different one depending on the company code
        /// and _IsConverselyCalibration, so read CalibrationMethod rather than this field.
        /// </summary>
        private PressureCalibrationMethod _CalibrationMethod = PressureCalibrationMethod.StandardTargeting;

        public PressureCalibrationMethod CalibrationMethod
        {
            get
            {
                // Re-resolves the stored value by its ID, so the comparisons below run against the
                // instance that Parse returns.
                PressureCalibrationMethod method = PressureCalibrationMethod.Parse(_CalibrationMethod.ID);
                // When ACalProductInfo.Company is 200, DUTTargetingWithFix is always reported as
                // DUTTargeting. A stored StandardTargeting combined with a set
                // _IsConverselyCalibration is reported as the DUT-targeting variant for that
                // company. The setter below never produces that pairing.
                if ((int)ACalProductInfo.Company == 200 && method == PressureCalibrationMethod.DUTTargetingWithFix)
                    return PressureCalibrationMethod.DUTTargeting;
                else if (method == PressureCalibrationMethod.StandardTargeting && _IsConverselyCalibration)
                    return (int)ACalProductInfo.Company == 200 ? PressureCalibrationMethod.DUTTargeting : PressureCalibrationMethod.DUTTargetingWithFix;
                else
                    return method;
            }
            // Normalizes the value, stores it, and derives the conversely flag from it.
            // Notifications are raised when either the raw fields or the effective getter values
            // changed.
            set
            {
                // Snapshot of the effective values before the change, so c3 and c4 can detect a
                // change in what the getters report, not just in the fields.
                var cm = this.CalibrationMethod;
                var iscc = this.IsConverselyCalibration;
                PressureCalibrationMethod method = PressureCalibrationMethod.Parse(value.ID);
                // Applies the same company mapping as the getter, so with company 200 a
                // DUTTargetingWithFix value is stored as DUTTargeting. Setting the value it
                // already holds then raises nothing.
                if ((int)ACalProductInfo.Company == 200 && method == PressureCalibrationMethod.DUTTargetingWithFix)
                    method = PressureCalibrationMethod.DUTTargeting;

                bool c1 = _CalibrationMethod != method;
                // Keeps the invariant that the flag is true exactly when the stored method is not
                // StandardTargeting.
                bool converselyFlag = method != PressureCalibrationMethod.StandardTargeting;
                bool c2 = (_IsConverselyCalibration != converselyFlag);

                _CalibrationMethod = method;
                _IsConverselyCalibration = converselyFlag;

                bool c3 = cm != this.CalibrationMethod;
                bool c4 = iscc != this.IsConverselyCalibration;

                // Non-short-circuit OR; c3 and c4 were already computed, so either a raw or an
                // effective change raises the event.
                if (c1 | c3)
                {
                    RaisePropertyChanged(() => CalibrationMethod);
                }

                if (c2 | c4)
                {
                    RaisePropertyChanged(() => IsConverselyCalibration);
                }
            }
        }

        /// <summary>
        /// Written only by the CalibrationMethod setter; its getter never reads it and derives the
        /// value from CalibrationMethod instead.
        /// </summary>
        private bool _IsConverselyCalibration = false;

        public bool IsConverselyCalibration
        {
            // Derived value: true for either DUT-targeting method, false for StandardTargeting.
            get { return this.CalibrationMethod != PressureCalibrationMethod.StandardTargeting; }
            // Routes through the CalibrationMethod setter, which raises both notifications. True
            // picks DUTTargeting when the company code is 200, and DUTTargetingWithFix otherwise.
            set { this.CalibrationMethod = value ? ((int)ACalProductInfo.Company == 200 ? PressureCalibrationMethod.DUTTargeting : PressureCalibrationMethod.DUTTargetingWithFix) : PressureCalibrationMethod.StandardTargeting; }
        }

        private bool _IsDefaultDescEqualAsc = false;

        public bool IsDefaultDescEqualAsc
        {
            get { return _IsDefaultDescEqualAsc; }
            set
            {
                this.SetPropertyValue(ref _IsDefaultDescEqualAsc, value, () => IsDefaultDescEqualAsc);
            }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        private bool _IsZeroPointCalSkipped = true;

        public bool IsZeroPointCalSkipped
        {
            get { return _IsZeroPointCalSkipped; }
            set
            {
                // Only when SetPropertyValue reports a change and the new value is false is
                // IsZeroPointParticipateDESCCal cleared, through its own setter, so that change
                // notifies too.
                if (this.SetPropertyValue(ref _IsZeroPointCalSkipped, value, () => IsZeroPointCalSkipped) && !value)
                {
                    IsZeroPointParticipateDESCCal = false;
                }
            }
        }

        private bool _IsZeroPointParticipateDESCCal;

        public bool IsZeroPointParticipateDESCCal
        {
            get { return _IsZeroPointParticipateDESCCal; }
            set
            {
                this.SetPropertyValue(ref _IsZeroPointParticipateDESCCal, value, () => IsZeroPointParticipateDESCCal);
            }
        }

        private bool _AutoAudgmentIndicatorSmothness;

        public bool AutoAudgmentIndicatorSmothness
        {
            get { return _AutoAudgmentIndicatorSmothness; }
            set
            {
                this.SetPropertyValue(ref _AutoAudgmentIndicatorSmothness, value, () => AutoAudgmentIndicatorSmothness);
            }
        }



        /// <summary>
        /// OverPercent and OverDuration are shown through BindingOverPressure; the constructor sets
        /// both to 2.
        /// </summary>
        private double _OverPercent;

        public double OverPercent
        {
            get { return _OverPercent; }
            set
            {
                this.SetPropertyValue(ref _OverPercent, value, () => OverPercent);
            }
        }

        /// <summary>
        /// The second over-pressure pair is initialized to 0 by the constructor.
        /// </summary>
        private double _OverPercent2;

        public double OverPercent2
        {
            get { return _OverPercent2; }
            set
            {
                this.SetPropertyValue(ref _OverPercent2, value, () => OverPercent2);
            }
        }

        private double _OverDuration;

        public double OverDuration
        {
            get { return _OverDuration; }
            set
            {
                this.SetPropertyValue(ref _OverDuration, value, () => OverDuration);
            }
        }

        private double _OverDuration2;

        public double OverDuration2
        {
            get { return _OverDuration2; }
            set
            {
                this.SetPropertyValue(ref _OverDuration2, value, () => OverDuration2);
            }
        }

        /// <summary>
        /// Display text for the over-pressure setting; with the constructor defaults it reads "2% /
        /// 2s", and "---" when IsOverPressure is off. It raises no notification of its own.
        /// </summary>
        public string BindingOverPressure
        {
            get
            {
                if (IsOverPressure)
                {
                    return string.Format("{0}% / {1}s", OverPercent, OverDuration);
                }
                return "---";
            }
        }

        private int _NegativeSetPointNumber = 3;
        public int NegativeSetPointNumber
        {
            get { return _NegativeSetPointNumber; }
            set { this.SetPropertyValue(ref _NegativeSetPointNumber, value, () => NegativeSetPointNumber); }
        }


        /// <summary>
        /// Defaults to true.
        /// </summary>
        private bool _IsPositiveVerify = true;
        public bool IsPositiveVerify
        {
            get { return _IsPositiveVerify; }
            set { this.SetPropertyValue(ref _IsPositiveVerify, value, () => IsPositiveVerify); }
        }

        private bool _IsReferenceJudgeStable = false;
        public bool IsReferenceJudgeStable
        {
            get { return _IsReferenceJudgeStable; }
            set { this.SetPropertyValue(ref _IsReferenceJudgeStable, value, () => IsReferenceJudgeStable); }
        }



        /// <summary>
        /// The constructor sets this limit to 30 and LimitTimeCapacity to 10.
        /// </summary>
        private int _LimitCountCapacity;

        public int LimitCountCapacity
        {
            get { return _LimitCountCapacity; }
            set
            {
                this.SetPropertyValue(ref _LimitCountCapacity, value, () => LimitCountCapacity);
            }
        }

        private int _LimitTimeCapacity;

        public int LimitTimeCapacity
        {
            get { return _LimitTimeCapacity; }
            set
            {
                this.SetPropertyValue(ref _LimitTimeCapacity, value, () => LimitTimeCapacity);
            }
        }

        private double _Stability;

        public double Stability
        {
            get { return _Stability; }
            set
            {
                this.SetPropertyValue(ref _Stability, value, () => Stability);
            }
        }

        private double _PressureControlAccuracy;

        public double PressureControlAccuracy
        {
            get { return _PressureControlAccuracy; }
            set
            {
                this.SetPropertyValue(ref _PressureControlAccuracy, value, () => PressureControlAccuracy);
            }
        }

        /// <summary>
        /// Fixed value matching the 5 that the constructor assigns to PressureControlAccuracy.
        /// </summary>
        public double PressureControlAccuracyDefault
        {
            get { return 5d; }
        }

        public bool IsComRange
        {
            get
            {
                // True when the endpoints have opposite signs. For Down -0.1 and Up 0.6 the
                // product is -0.06, so it is true. An endpoint at 0, or a product no lower than
                // -1e-8, gives false. P values are multiplied as they are, with no unit
                // conversion.
                return Range != null && Range.Up.P * Range.Down.P < -1e-8;
            }
        }

        private double _StabilityParameter;

        public double StabilityParameter
        {
            get { return _StabilityParameter; }
            set
            {
                this.SetPropertyValue(ref _StabilityParameter, value, () => StabilityParameter);
            }
        }

        private double _AllowDeviationParameter;

        public double AllowDeviationParameter
        {
            get { return _AllowDeviationParameter; }
            set
            {
                this.SetPropertyValue(ref _AllowDeviationParameter, value, () => AllowDeviationParameter);
            }
        }

        private bool _IsEnableNegativeAllowDeviationParameter;

        public bool IsEnableNegativeAllowDeviationParameter
        {
            get { return _IsEnableNegativeAllowDeviationParameter; }
            set
            {
                this.SetPropertyValue(ref _IsEnableNegativeAllowDeviationParameter, value, () => IsEnableNegativeAllowDeviationParameter);
            }
        }

        private double _NegativeAllowDeviationParameter;

        public double NegativeAllowDeviationParameter
        {
            get { return _NegativeAllowDeviationParameter; }
            set
            {
                this.SetPropertyValue(ref _NegativeAllowDeviationParameter, value, () => NegativeAllowDeviationParameter);
            }
        }

        private int _LimitDataSize;

        public int LimitDataSize
        {
            get { return _LimitDataSize; }
            set
            {
                this.SetPropertyValue(ref _LimitDataSize, value, () => LimitDataSize);
            }
        }

        private int _LimitCollectionTime;

        public int LimitCollectionTime
        {
            get { return _LimitCollectionTime; }
            set
            {
                this.SetPropertyValue(ref _LimitCollectionTime, value, () => LimitCollectionTime);
            }
        }



        private bool _IsEnableAltitudeCorrection;

        public bool IsEnableAltitudeCorrection
        {
            get { return _IsEnableAltitudeCorrection; }
            set
            {
                this.SetPropertyValue(ref _IsEnableAltitudeCorrection, value, () => IsEnableAltitudeCorrection);
            }
        }

        /// <summary>
        /// Defaults to 0, so the altitude correction stays 0 until a gravity value is set.
        /// </summary>
        private double _GravityAcceleration = 0d;

        public double GravityAcceleration
        {
            get { return _GravityAcceleration; }
            set
            {
                this.SetPropertyValue(ref _GravityAcceleration, value, () => GravityAcceleration);
            }
        }

        /// <summary>
        /// Integer input used only in the gas branch of the altitude correction; it is divided by
        /// 1000 there.
        /// </summary>
        private int _RelativeMolecularMass = 0;

        public int RelativeMolecularMass
        {
            get { return _RelativeMolecularMass; }
            set
            {
                this.SetPropertyValue(ref _RelativeMolecularMass, value, () => RelativeMolecularMass);
            }
        }

        /// <summary>
        /// Divided by 100 before use, so 50 becomes a height of 0.5 in the correction.
        /// </summary>
        private double _DeltaH = 0d;

        public double DeltaH
        {
            get { return _DeltaH; }
            set
            {
                this.SetPropertyValue(ref _DeltaH, value, () => DeltaH);
            }
        }

        /// <summary>
        /// Density used directly by the correction when IsGasMediume is false.
        /// </summary>
        private double _MediumDensity = 0d;

        public double MediumDensity
        {
            get { return _MediumDensity; }
            set
            {
                this.SetPropertyValue(ref _MediumDensity, value, () => MediumDensity);
            }
        }

        /// <summary>
        /// Selects the gas branch, which computes density from pressure and temperature instead of
        /// using MediumDensity.
        /// </summary>
        private bool _IsGasMediume = false;

        public bool IsGasMediume
        {
            get { return _IsGasMediume; }
            set
            {
                this.SetPropertyValue(ref _IsGasMediume, value, () => IsGasMediume);
            }
        }

        /// <summary>
        /// Convenience overload that supplies the temperature from the inherited
        /// TemperatureValueWithUnitC property.
        /// </summary>
        public double CalAltitudeDiffCorrectionValue(double pValue, string unit)
        {
            return CalAltitudeDiffCorrectionValue(pValue, unit, this.TemperatureValueWithUnitC);
        }

        /// <summary>
        /// 高差压力修正
        /// </summary>
        public double CalAltitudeDiffCorrectionValue(double pValue, string unit, double temperatureValueWithUnitC)
        {
            //高度
            double H = this.DeltaH / 100d;// DeltaH单位为cm
            //重力加速度
            double g = this.GravityAcceleration;

            //密度
            double p;
            // Gas branch: density comes from the ideal gas relation rho = M·P/(1000·R·T), with P
            // in pascals and T in kelvin. Liquid branch: MediumDensity is used as is.
            if (this.IsGasMediume)
            {
                //相对分子质量
                double M = this.RelativeMolecularMass;
                //摩尔气体常数
                double R = 8.314;
                //绝对温度
                double T = temperatureValueWithUnitC;
                // With 20 as input, T becomes 293.15.
                T += 273.15d; // ℃ -> K
                //压力
                double P = pValue;
                // Converts the pressure to pascals first, so the density formula is independent of
                // the caller's unit.
                P = Pressure.ConvertTo(new Pressure(P, unit), PressureUnit.Parse("Pa")).P;

                // Worked example: M 29, P 100000 Pa, T 293.15 K gives 2,900,000 / 2,437,249 ≈
                // 1.19. Abs keeps the density non-negative for negative pressure values.
                p = Math.Abs(M * P / (1000d * R * T));// 单位KG/m3

            }
            else
            {
                //密度
                p = this.MediumDensity;// 单位KG/m3
            }

            //压差值，单位 Pa
            double deltaP = p * g * H;

            //变更单位,用目标单位系统
            deltaP = Pressure.ConvertTo(new Pressure(deltaP, "Pa"), Unit.GetUnit(unit)).P;

            // Liquid example: density 1000, g 9.8, DeltaH 100 gives 1000·9.8·1 = 9800 Pa.
            // Requested in kPa, that returns 9.8. The result is in the caller's unit.
            return deltaP;
        }

        private bool _IsEnableEnvironmentInfoOverRangeAlarm = false;
        /// <summary>
        /// 启用环境参数超限告警
        /// </summary>
        public bool IsEnableEnvironmentInfoOverRangeAlarm
        {
            get { return _IsEnableEnvironmentInfoOverRangeAlarm; }
            set
            {
                this.SetPropertyValue(ref _IsEnableEnvironmentInfoOverRangeAlarm, value, () => IsEnableEnvironmentInfoOverRangeAlarm);
            }
        }

        /// <summary>
        /// The default humidity band is 0 to 85.
        /// </summary>
        private double _HumidityAlarmLower = 0d;
        public double HumidityAlarmLower
        {
            get
            {
                return _HumidityAlarmLower;
            }
            set
            {
                this.SetPropertyValue(ref _HumidityAlarmLower, value, () => HumidityAlarmLower);
            }
        }

        private double _HumidityAlarmUpper = 85d;
        public double HumidityAlarmUpper
        {
            get
            {
                return _HumidityAlarmUpper;
            }
            set
            {
                this.SetPropertyValue(ref _HumidityAlarmUpper, value, () => HumidityAlarmUpper);
            }
        }

        /// <summary>
        /// The default atmosphere band is 50 to 110.
        /// </summary>
        private double _AtmosphereAlarmLower = 50d;
        public double AtmosphereAlarmLower
        {
            get
            {
                return _AtmosphereAlarmLower;
            }
            set
            {
                this.SetPropertyValue(ref _AtmosphereAlarmLower, value, () => AtmosphereAlarmLower);
            }
        }

        private double _AtmosphereAlarmUpper = 110d;
        public double AtmosphereAlarmUpper
        {
            get
            {
                return _AtmosphereAlarmUpper;
            }
            set
            {
                this.SetPropertyValue(ref _AtmosphereAlarmUpper, value, () => AtmosphereAlarmUpper);
            }
        }

        /// <summary>
        /// The default temperature band is 19 to 21.
        /// </summary>
        private double _TemperatureAlarmLower = 19d;
        public double TemperatureAlarmLower
        {
            get
            {
                return _TemperatureAlarmLower;
            }
            set
            {
                this.SetPropertyValue(ref _TemperatureAlarmLower, value, () => TemperatureAlarmLower);
            }
        }

        private double _TemperatureAlarmUpper = 21d;
        public double TemperatureAlarmUpper
        {
            get
            {
                return _TemperatureAlarmUpper;
            }
            set
            {
                this.SetPropertyValue(ref _TemperatureAlarmUpper, value, () => TemperatureAlarmUpper);
            }
        }





        /// <summary>
        /// Sets the defaults through the property setters, so each assignment goes through
        /// SetPropertyValue like any later change.
        /// </summary>
        public PressureCalibrationProfile()
            : base()
        {
            // Both point lists start empty, not null, so code that reads them before
            // AutoDivideSetPoints sees zero items.
            Points = new ObservableCollection<CalibrationPointInfo>();
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            Cycles = 1;
            IsOverPressure = false;
            IsOverPressure2 = false;
            IsSwitchMeasureMode = false;

            // Chained assignment: OverDuration is set to 2 and then OverPercent takes the same
            // value.
            OverPercent = OverDuration = 2d;
            OverPercent2 = OverDuration2 = 0d;
            IsAsFoundSaveOption = true;
            IsReferenceJudgeStable = false;

            LimitCountCapacity = 30;
            LimitTimeCapacity = 10;
            Stability = 5;
            PressureControlAccuracy = 5d;
        }

        /// <summary>
        /// Builds pointCount evenly spaced set points from the end nearest zero outward. Example:
        /// -0.1 to 0 with 3 points swaps to 0, then -0.1, giving 0, -0.05 and -0.1. The last one is
        /// replaced by -0.09 when the unit is MPa.
        /// </summary>
        public virtual ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(
            double pressureMin, double pressureMax, string unit, int pointCount)
        {

            // Swaps so the list always starts at the endpoint with the smaller magnitude. Negative
            // halves therefore run from 0 downward, and callers rely on that order.
            if (Math.Abs(pressureMin) > Math.Abs(pressureMax))
            {
                double r = pressureMin;
                pressureMin = pressureMax;
                pressureMax = r;
            }

            var points = new ObservableCollection<CalibrationPointInfo>();

            // Any count below 2, including 0 or negative, still yields both endpoints, so the list
            // never has fewer than two entries.
            if (pointCount < 2)
            {
                points.Add(new CalibrationPointInfo(CreateSetPointPressure(pressureMin, unit)));
                points.Add(new CalibrationPointInfo(CreateSetPointPressure(pressureMax, unit)));
            }
            else
            {

                // Step size, which can be negative. Example: 0 to 1.6 with 5 points gives a step
                // of 0.4, producing 0, 0.4, 0.8, 1.2, 1.6.
                double p = (pressureMax - pressureMin) / (pointCount - 1);

                points.Add(new CalibrationPointInfo(CreateSetPointPressure(pressureMin, unit)));
                for (int i = 1; i < pointCount - 1; i++)
                {
                    // Only the interior points are rounded to 6 decimals, to avoid values such as
                    // 0.30000000000000004; the endpoints are used as given.
                    double spressure = Math.Round(pressureMin + (p * i), 6);
                    points.Add(new CalibrationPointInfo(CreateSetPointPressure(spressure, unit)));
                }

                // The exact maximum is appended separately, so rounding drift in the step never
                // moves the last point.
                points.Add(new CalibrationPointInfo(CreateSetPointPressure(pressureMax, unit)));
            }

            return points;
        }

        /// <summary>
        /// Wraps a value and unit in a Pressure and applies the vacuum substitution. It is used for
        /// every evenly spaced point.
        /// </summary>
        public Pressure CreateSetPointPressure(double setpoint, string unit)
        {
            Pressure pressure = new Pressure(setpoint, unit);
            // On a match the substitute, converted to the same unit, replaces the original;
            // otherwise the original Pressure is kept.
            if (ReplaceVacuumPressure(pressure, out Pressure replace))
            {
                pressure = replace;
            }
            return pressure;
        }

        /// <summary>
        /// Builds Points (returned) and TestProgramPoints according to DivisionMethod and whether
        /// the range is compound. It numbers both lists from 1 and passes the recorded points to
        /// RoundSetPoint. For any DivisionMethod not handled below, Points becomes an empty list.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            // An empty range returns a fresh empty list and leaves both existing lists untouched,
            // because the reset of TestProgramPoints comes after this check.
            if (Range.IsEmpty()) return new ObservableCollection<CalibrationPointInfo>();

            var tmp = new ObservableCollection<CalibrationPointInfo>();
            // The program list is replaced, not cleared, so any previously handed-out collection
            // keeps its old contents.
            this.TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();

            if (DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                // Compound one-way: the negative part from lowest up to zero, then the positive
                // part above zero, with zero included once.
                if (Range.RangeType == PressureRangeType.Compound)
                {
                    ObservableCollection<CalibrationPointInfo> negativeList;
                    ObservableCollection<CalibrationPointInfo> positiveList;
                    if (AutoGeneratedPoints?.Count > 0)
                    {
                        // AutoGeneratePoints sorts an all-negative selection in descending order,
                        // so this list starts nearest zero and the reversed loop below turns it
                        // into an ascending order.
                        negativeList = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t => t < 0));
                        // The leading zero stands in for the entry that the loop below skips.
                        positiveList = this.AutoGeneratePoints(new[] { 0d }.Concat(AutoGeneratedPoints.Where(t => t >= 0)));
                    }
                    else
                    {
                        // The lower pressure is the negative end and the higher pressure the
                        // positive end; each half keeps its own unit.
                        Pressure negative = Range.GetLowerPressure();
                        Pressure positive = Range.GetHigherPressure();
                        // Both halves contain zero. The negative list runs 0 downward and the
                        // positive list runs 0 upward, so one copy of zero is dropped below.
                        negativeList = GetOneWayCalibrationPoints(negative.P, 0d, negative.SUnit, this.NegativeSetPointNumber);
                        positiveList = GetOneWayCalibrationPoints(0, positive.P, positive.SUnit, this.SetPointNumber);
                    }

                    // Reverse walk, so the negative points ascend toward zero. Example with 3
                    // negative and 5 positive points on -0.1 to 1.6 MPa: -0.09, -0.05, 0, then 0.4
                    // through 1.6.
                    for (int i = negativeList.Count - 1; i >= 0; i--)
                    {
                        tmp.Add(negativeList[i]);
                        TestProgramPoints.Add(negativeList[i]);
                    }

                    // Starting at 1 skips the positive list's zero, which the negative half
                    // already added. The same instances go into both lists.
                    for (int i = 1; i < positiveList.Count; i++)
                    {
                        tmp.Add(positiveList[i]);
                        TestProgramPoints.Add(positiveList[i]);
                    };
                }
                else
                {
                    ObservableCollection<CalibrationPointInfo> list;
                    if (AutoGeneratedPoints?.Count > 0)
                    {
                        list = this.AutoGeneratePoints(AutoGeneratedPoints);
                    }
                    else
                    {
                        // For a vacuum range such as -0.1 to 0, the swap in
                        // GetOneWayCalibrationPoints makes this run from 0 downward.
                        list = GetOneWayCalibrationPoints(Range.Down.P, Range.Up.P, Range.Down.SUnit, this.SetPointNumber);
                    }

                    foreach (var item in list)
                    {
                        tmp.Add(item);
                        TestProgramPoints.Add(item);
                    }
                }
            }
            else if (DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {

                // Symmetric compound: the program approaches the negative end, records the
                // negatives upward and the positives upward, then returns from the top. Only the
                // upward passes are recorded.
                if (Range.RangeType == PressureRangeType.Compound)
                {
                    ObservableCollection<CalibrationPointInfo> negativeList1;
                    ObservableCollection<CalibrationPointInfo> negativeList2;
                    ObservableCollection<CalibrationPointInfo> positiveList1;
                    ObservableCollection<CalibrationPointInfo> positiveList2;
                    // Two separately built copies per side, so the approach and return passes in
                    // the program are distinct objects from the recorded ones.
                    if (AutoGeneratedPoints?.Count > 0)
                    {
                        negativeList1 = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t=>t<0));
                        negativeList2 = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t => t < 0));
                        positiveList1 = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t => t >= 0));
                        positiveList2 = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t => t >= 0));
                    }
                    else
                    {
                        // The evenly spaced path is the same as the one-way case; the zero entries
                        // are removed from the negative lists below.
                        Pressure negative = Range.GetLowerPressure();
                        Pressure positive = Range.GetHigherPressure();
                        negativeList1 = GetOneWayCalibrationPoints(negative.P, 0d, negative.SUnit, this.NegativeSetPointNumber);
                        negativeList2 = GetOneWayCalibrationPoints(negative.P, 0d, negative.SUnit, this.NegativeSetPointNumber);
                        positiveList1 = GetOneWayCalibrationPoints(0, positive.P, positive.SUnit, this.SetPointNumber);
                        positiveList2 = GetOneWayCalibrationPoints(0, positive.P, positive.SUnit, this.SetPointNumber);

                        // Index 0 is zero, since the negative list runs from zero outward;
                        // removing it leaves zero to come from the positive list only.
                        negativeList1.RemoveAt(0);
                        negativeList2.RemoveAt(0);
                    }

                    // Approach pass, program only, from near zero down to the lowest point.
                    // Example: -0.05, -0.09.
                    for (int i = 0; i < negativeList1.Count; i++)
                    {
                        TestProgramPoints.Add(negativeList1[i]);
                    }

                    // Reversed copy: the negatives from lowest upward, both recorded and in the
                    // program. Example: -0.09, -0.05.
                    for (int i = negativeList2.Count - 1; i >= 0; i--)
                    {
                        tmp.Add(negativeList2[i]);
                        TestProgramPoints.Add(negativeList2[i]);
                    }

                    // The positives ascend from zero, recorded and in the program. Example: 0,
                    // 0.4, 0.8, 1.2, 1.6.
                    for (int i = 0; i < positiveList1.Count; i++)
                    {
                        tmp.Add(positiveList1[i]);
                        TestProgramPoints.Add(positiveList1[i]);
                    };

                    // Return pass, program only, from the top back to zero. The top value
                    // therefore appears twice in a row in TestProgramPoints.
                    for (int i = positiveList2.Count - 1; i >= 0; i--)
                    {
                        TestProgramPoints.Add(positiveList2[i]);
                    }
                }
                else
                {
                    // Single-sign symmetric: record one ascending pass, and let the program also
                    // run the reversed second copy.
                    ObservableCollection<CalibrationPointInfo> list1;
                    ObservableCollection<CalibrationPointInfo> list2;

                    if (AutoGeneratedPoints?.Count > 0)
                    {
                        list1 = this.AutoGeneratePoints(AutoGeneratedPoints);
                        list2 = this.AutoGeneratePoints(AutoGeneratedPoints);
                    }
                    else
                    {
                        list1 = GetOneWayCalibrationPoints(Range.Down.P, Range.Up.P, Range.Down.SUnit, this.SetPointNumber);
                        list2 = GetOneWayCalibrationPoints(Range.Down.P, Range.Up.P, Range.Down.SUnit, this.SetPointNumber);
                    }


                    foreach (var item in list1)
                    {
                        tmp.Add(item);
                        TestProgramPoints.Add(item);
                    }

                    // Program-only descent including both ends, so the program holds each point
                    // twice with the top value repeated back to back.
                    for (int i = list2.Count - 1; i >= 0; i--)
                    {
                        TestProgramPoints.Add(list2[i]);
                    }
                }


            }
            else if (DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
            {

                // Round trip compound: the recorded and program lists both go out to the negative
                // end and back, then up to the top and back down, without repeating the turning
                // points.
                if (Range.RangeType == PressureRangeType.Compound)
                {
                    ObservableCollection<CalibrationPointInfo> negativeList1;
                    ObservableCollection<CalibrationPointInfo> negativeList2;
                    ObservableCollection<CalibrationPointInfo> positiveList1;
                    ObservableCollection<CalibrationPointInfo> positiveList2;

                    // Unlike the symmetric branch, zero is kept in the negative lists here; the
                    // loop bounds below decide which copies are used.
                    if (AutoGeneratedPoints?.Count > 0)
                    {
                        negativeList1 = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t => t < 0));
                        negativeList2 = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t => t < 0));
                        positiveList1 = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t => t >= 0));
                        positiveList2 = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t => t >= 0));
                    }
                    else
                    {

                        Pressure negative = Range.GetLowerPressure();
                        Pressure positive = Range.GetHigherPressure();
                        negativeList1 = GetOneWayCalibrationPoints(negative.P, 0d, negative.SUnit, this.NegativeSetPointNumber);
                        negativeList2 = GetOneWayCalibrationPoints(negative.P, 0d, negative.SUnit, this.NegativeSetPointNumber);
                        positiveList1 = GetOneWayCalibrationPoints(0, positive.P, positive.SUnit, this.SetPointNumber);
                        positiveList2 = GetOneWayCalibrationPoints(0, positive.P, positive.SUnit, this.SetPointNumber);
                    }


                    // Starts at zero and goes outward. Example: 0, -0.05, -0.09.
                    foreach (var item in negativeList1)
                    {
                        tmp.Add(item);
                        TestProgramPoints.Add(item);
                    }

                    // Starting at Count-2 skips the lowest point, just added, and walks back to
                    // zero. Example: -0.05, 0.
                    for (int i = negativeList2.Count - 2; i >= 0; i--)
                    {
                        tmp.Add(negativeList2[i]);
                        TestProgramPoints.Add(negativeList2[i]);
                    }

                    // Starting at 1 skips the positive zero that the previous loop just added.
                    // Example: 0.4, 0.8, 1.2, 1.6.
                    for (int i = 1; i < positiveList1.Count; i++)
                    {
                        tmp.Add(positiveList1[i]);
                        TestProgramPoints.Add(positiveList1[i]);
                    };

                    // Skips the top (Count-1) and the zero (index 0) on the way down. Example:
                    // 1.2, 0.8, 0.4. With 2 positive points nothing is added.
                    for (int i = positiveList2.Count - 2; i >= 1; i--)
                    {
                        tmp.Add(positiveList2[i]);
                        TestProgramPoints.Add(positiveList2[i]);
                    }

                    if (SetPointNumber > 2)
                    {
                        TestProgramPoints.Add(positiveList2[0]);
                    }
                }
                else
                {

                    // Single-sign round trip: up and back down with the peak used once. Example 0
                    // to 1.6 with 5 points gives 0, 0.4, 0.8, 1.2, 1.6, 1.2, 0.8, 0.4, 0 in both
                    // lists.
                    ObservableCollection<CalibrationPointInfo> list1;
                    ObservableCollection<CalibrationPointInfo> list2;
                    if (AutoGeneratedPoints?.Count > 0)
                    {
                        list1 = this.AutoGeneratePoints(AutoGeneratedPoints);
                        list2 = this.AutoGeneratePoints(AutoGeneratedPoints);
                    }
                    else
                    {
                        list1 = GetOneWayCalibrationPoints(Range.Down.P, Range.Up.P, Range.Down.SUnit, this.SetPointNumber);
                        list2 = GetOneWayCalibrationPoints(Range.Down.P, Range.Up.P, Range.Down.SUnit, this.SetPointNumber);
                    }




                    foreach (var item in list1)
                    {
                        tmp.Add(item);
                        TestProgramPoints.Add(item);
                    }

                    // Count-2 skips the peak that the forward pass ended on; the walk runs down to
                    // the first point.
                    for (int i = list2.Count - 2; i >= 0; i--)
                    {
                        tmp.Add(list2[i]);
                        TestProgramPoints.Add(list2[i]);
                    }
                }
            }

            // Numbers the program sequence 1..n in order.
            for (int i = 0; i < this.TestProgramPoints.Count; i++)
            {
                TestProgramPoints[i].SequenceNumber = i + 1;
            }

            // Renumbers the recorded points 1..n. Items that also sit in TestProgramPoints are the
            // same objects, so their program numbers are overwritten by these values because this
            // loop runs second.
            for (int i = 0; i < tmp.Count; i++)
            {
                tmp[i].SequenceNumber = i + 1;
            }

            // Only the recorded list is passed to RoundSetPoint, after numbering and before it
            // becomes Points.
            RoundSetPoint(tmp);

            // Points is replaced by the new collection, and the same instance is returned.
            Points = tmp;
            return tmp;
        }

        /// <summary>
        /// Uses the parameterless version for one-way, round trip and non-JJG symmetric. It builds
        /// the symmetric sequence itself only when the configuration is null or JJG.
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            // An empty range returns an empty list before anything is reset, just as in the
            // parameterless overload.
            if (Range.IsEmpty()) return new ObservableCollection<CalibrationPointInfo>();

            // A null config with Symmetric falls through to the JJG handling below rather than
            // delegating.
            if (DivisionMethod == CalibrationPointDivisionMethod.OneWay || DivisionMethod == CalibrationPointDivisionMethod.RoundTrip
                || (DivisionMethod == CalibrationPointDivisionMethod.Symmetric && config != null && config.StandardType != IndustryStandardType.JJG))
            {
                return AutoDivideSetPoints();
            }

            // Reached only for Symmetric with a null or JJG config, or for a DivisionMethod not
            // listed above, which leaves both lists empty.
            var tmp = new ObservableCollection<CalibrationPointInfo>();
            this.TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();

            if (DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                #region JJG

                if (Range.RangeType == PressureRangeType.Compound)
                {

                    // At this point config is always null or JJG, so this block always runs for
                    // compound ranges.
                    if (config == null || config.StandardType == IndustryStandardType.JJG)
                    {
                        ObservableCollection<CalibrationPointInfo> negativeList1;
                        ObservableCollection<CalibrationPointInfo> negativeList2;
                        ObservableCollection<CalibrationPointInfo> positiveList1;
                        ObservableCollection<CalibrationPointInfo> positiveList2;
                        if (AutoGeneratedPoints?.Count > 0)
                        {
                            negativeList1 = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t => t < 0));
                            negativeList2 = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t => t < 0));
                            positiveList1 = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t => t >= 0));
                            positiveList2 = this.AutoGeneratePoints(AutoGeneratedPoints.Where(t => t >= 0));
                        }
                        else
                        {
                            // Same construction as the parameterless symmetric branch: evenly
                            // spaced halves with their zero entries removed from the negative
                            // side.
                            Pressure negative = Range.GetLowerPressure();
                            Pressure positive = Range.GetHigherPressure();
                            negativeList1 = GetOneWayCalibrationPoints(negative.P, 0d, negative.SUnit, this.NegativeSetPointNumber);
                            negativeList2 = GetOneWayCalibrationPoints(negative.P, 0d, negative.SUnit, this.NegativeSetPointNumber);
                            positiveList1 = GetOneWayCalibrationPoints(0, positive.P, positive.SUnit, this.SetPointNumber);
                            positiveList2 = GetOneWayCalibrationPoints(0, positive.P, positive.SUnit, this.SetPointNumber);
                            negativeList1.RemoveAt(0);
                            negativeList2.RemoveAt(0);
                        }


                        // Program-only approach from near zero down to the lowest point, followed
                        // by the recorded ascending negatives and positives.
                        for (int i = 0; i < negativeList1.Count; i++)
                        {
                            TestProgramPoints.Add(negativeList1[i]);
                        }

                        for (int i = negativeList2.Count - 1; i >= 0; i--)
                        {
                            tmp.Add(negativeList2[i]);
                            TestProgramPoints.Add(negativeList2[i]);
                        }

                        for (int i = 0; i < positiveList1.Count; i++)
                        {
                            tmp.Add(positiveList1[i]);
                            TestProgramPoints.Add(positiveList1[i]);
                        };

                        // Program-only return from the top to zero, repeating the top value
                        // immediately after the recorded pass.
                        for (int i = positiveList2.Count - 1; i >= 0; i--)
                        {
                            TestProgramPoints.Add(positiveList2[i]);
                        }
                    }
                }
                else
                {
                    // Single-sign symmetric under JJG: one recorded ascending pass, and the
                    // program adds a full reversed copy.
                    ObservableCollection<CalibrationPointInfo> list1;
                    ObservableCollection<CalibrationPointInfo> list2;
                    if (AutoGeneratedPoints?.Count > 0)
                    {
                        list1 = this.AutoGeneratePoints(AutoGeneratedPoints);
                        list2 = this.AutoGeneratePoints(AutoGeneratedPoints);
                    }
                    else
                    {
                        list1 = GetOneWayCalibrationPoints(Range.Down.P, Range.Up.P, Range.Down.SUnit, this.SetPointNumber);
                        list2 = GetOneWayCalibrationPoints(Range.Down.P, Range.Up.P, Range.Down.SUnit, this.SetPointNumber);
                    }

                    foreach (var item in list1)
                    {
                        tmp.Add(item);
                        TestProgramPoints.Add(item);
                    }

                    for (int i = list2.Count - 1; i >= 0; i--)
                    {
                        TestProgramPoints.Add(list2[i]);
                    }
                }

                #endregion

            }

            // Same numbering as in the other overload: program first, then the recorded list,
            // which wins on any shared item.
            for (int i = 0; i < this.TestProgramPoints.Count; i++)
            {
                TestProgramPoints[i].SequenceNumber = i + 1;
            }

            for (int i = 0; i < tmp.Count; i++)
            {
                tmp[i].SequenceNumber = i + 1;
            }

            // Finishes as the other overload does: RoundSetPoint on the recorded list, which then
            // becomes Points and the return value.
            RoundSetPoint(tmp);

            Points = tmp;
            return tmp;

        }

        /// <summary>
        /// Wraps the given values as pressures in the range's unit, applying the vacuum
        /// substitution. The values are taken to be in Range.Unit already.
        /// </summary>
        private ObservableCollection<CalibrationPointInfo> AutoGeneratePoints(IEnumerable<double> points)
        {
            // Only all non-positive input is reordered, descending, so it starts nearest zero.
            // Mixed or positive input keeps the caller's order. Empty input passes All and yields
            // an empty list.
            if (points.All(t => t <= 0d))
            {
                points = points.OrderByDescending(t => t);
            }
            ObservableCollection<CalibrationPointInfo> list = new ObservableCollection<CalibrationPointInfo>();

            foreach (var item in points)
            {
                // Each value is labeled with Range.Unit.Name; the value itself is not converted.
                Pressure pressure = new Pressure(item, Range.Unit.Name);
                if (ReplaceVacuumPressure(pressure, out Pressure replace))
                {
                    pressure = replace;
                }
                list.Add(new CalibrationPointInfo(pressure));
            }

            return list;
        }

        /// <summary>
        /// The matched value and its substitute for the replacement below; both are given in MPa.
        /// </summary>
        Pressure VacuumPressure = new Pressure(-0.1d, PressureUnit.MPa.Name);
        Pressure VacuumPressureReplacement = new Pressure(-0.09d, PressureUnit.MPa.Name);

        /// <summary>
        /// Returns true and a substitute when the pressure equals VacuumPressure under the Pressure
        /// == operator. The substitute is converted into the incoming pressure's unit.
        /// </summary>
        private bool ReplaceVacuumPressure(Pressure pressure, out Pressure replacementValue)
        {
            // On no match the out value is Pressure.Empty; callers check the return value and keep
            // their original.
            replacementValue = Pressure.Empty;
            if (pressure == VacuumPressure)
            {
                // The caller's unit is preserved, so a list built in one unit stays in that unit
                // after substitution.
                replacementValue = Pressure.ConvertTo(this.VacuumPressureReplacement, pressure.Unit);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether to over-pressure at a TestProgramPoints index. The result is true only
        /// at a rising step that reaches the list maximum, and never for vacuum ranges or negative
        /// compound points.
        /// </summary>
        public virtual bool RequiredExecuteOverPressure(int pointIndex)
        {
            // Off switch first, so no point qualifies and the list is not touched.
            if (!IsOverPressure) return false;

            // Index 0 has no previous point to compare against, and the later checks read
            // pointIndex - 1.
            if (pointIndex == 0)//第一个点
                return false;

            if (Range.RangeType == PressureRangeType.Compound)
            {
                // Negative points of a compound range never get the over-pressure step in this
                // method.
                if (TestProgramPoints[pointIndex].SetPoint < 0d)
                {
                    return false;//跳过过压
                }
                else
                {
                    // Equal or falling steps are excluded. In a symmetric program 1.6 followed by
                    // 1.6 qualifies only at the first 1.6, where the previous point was 1.2.
                    if (TestProgramPoints[pointIndex - 1].SetPoint >= TestProgramPoints[pointIndex].SetPoint)//如果是下降点
                        return false;

                    // Exact double comparison with the list maximum; it works because the compared
                    // values are the same generated numbers.
                    if (TestProgramPoints[pointIndex].SetPoint != TestProgramPoints.Max(t => t.SetPoint))//如果不是最高点
                        return false;
                }
            }
            else
            {
                // Vacuum ranges never qualify here; RequiredExecuteOverPressureOfJJG handles their
                // lowest point instead.
                if (Range.RangeType == PressureRangeType.Vac)
                {
                    return false;
                }
                else
                {
                    if (TestProgramPoints[pointIndex - 1].SetPoint >= TestProgramPoints[pointIndex].SetPoint)//如果是下降点
                        return false;

                    if (TestProgramPoints[pointIndex].SetPoint != TestProgramPoints.Max(t => t.SetPoint))//如果不是最高点
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// JJG variant that indexes Points, the recorded list, not TestProgramPoints. It can also
        /// trigger at the lowest negative point of a compound range or the lowest point of a vacuum
        /// range.
        /// </summary>
        public virtual bool RequiredExecuteOverPressureOfJJG(int pointIndex)
        {
            // With IsOverPressure off, only a compound range with IsOverPressure2 on continues;
            // that combination can still trigger at negative points.
            if (!IsOverPressure)
            {
                if (Range.RangeType != PressureRangeType.Compound || !IsOverPressure2)
                {
                    return false;
                }
            }


            // Compound ranges may qualify at index 0, because the recorded list can start at the
            // lowest negative point.
            if (pointIndex == 0 && Range.RangeType != PressureRangeType.Compound) return false;//第一个点
            
            if (Range.RangeType == PressureRangeType.Compound)
            {
                // A negative point qualifies only when IsOverPressure2 is on and it is the list
                // minimum. Example: recorded -0.09, -0.05, 0 ... qualifies at index 0.
                if (Points[pointIndex].SetPoint < 0d)
                {
                    if (!IsOverPressure2) return false;
                    if (Points[pointIndex].SetPoint != Points.Min(t => t.SetPoint)) return false;
                }
                else
                {
                    // A positive point needs IsOverPressure and a previous point, then the same
                    // rising-to-maximum test as the other method.
                    if (!IsOverPressure || pointIndex == 0) return false;
                    if (Points[pointIndex - 1].SetPoint >= Points[pointIndex].SetPoint)//如果是下降点
                        return false;

                    if (Points[pointIndex].SetPoint != Points.Max(t => t.SetPoint))//如果不是最高点
                        return false;
                }
            }
            else
            {
                // Vacuum range: the point at the minimum qualifies. This is reached only with
                // IsOverPressure on and an index above 0.
                if (Range.RangeType == PressureRangeType.Vac)
                {
                    if (Points[pointIndex].SetPoint != Points.Min(t => t.SetPoint)) return false;
                }
                else
                {
                    // Other single-sign ranges: a rising step that reaches the list maximum.
                    if (Points[pointIndex - 1].SetPoint >= Points[pointIndex].SetPoint)//如果是下降点
                        return false;

                    if (Points[pointIndex].SetPoint != Points.Max(t => t.SetPoint))//如果不是最高点
                        return false;
                }
            }

            return true;
        }



        /// <summary>
        /// One-line summary of the profile: an optional division mode, the cycle count, the joined
        /// set points, and an optional tapping flag, all with localized labels.
        /// </summary>
        public override string ToString()
        {
            // Any missing piece yields an empty string rather than a partial summary.
            if (Points == null || Points.Count == 0 || DivisionMethod == null || Cycles == 0)
                return string.Empty;

            string strPoints = string.Empty;

            for (int i = 0; i < Points.Count; i++)
            {
                string str = string.Empty;
                // A null point contributes an empty string, so the separator still appears and
                // positions stay aligned.
                if (Points[i] != null && Points[i].ToString() != null)
                    str = Points[i].ToString();
                if (i == 0)
                    strPoints = str;
                else
                    strPoints += ", " + str;
            }

            string result = string.Empty;

            // The division mode is only listed for ISO17025 configurations.
            if (UUTConfiguration != null && UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
            {
                result += string.Format("{0}:{1};  ", LanguageHelper.Instance.GetString("LANG_PROFILE_SRTPOINTSMODE"), DivisionMethod);
            }
            result += string.Format("{0}:{1};   {2}:{3}", LanguageHelper.Instance.GetString("LANG_PROFILE_CYCLES"), Cycles, LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"), strPoints);


            // The tapping setting is appended only for these five gauge type IDs.
            if ((UUTConfiguration != null && ((UUTConfiguration.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE) ||
                (UUTConfiguration.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE) ||
                (UUTConfiguration.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE) ||
                (UUTConfiguration.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE) ||
                (UUTConfiguration.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR))))
            {
                result += string.Format(";   {0}:{1}", LanguageHelper.Instance.GetString("LANG_PROFILE_TAPPING"), IsTapping ? LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES") : LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"));
            }



            return result;
        }

        /// <summary>
        /// 判断检定点的列表是否是递增的
        /// </summary>
        public virtual bool isPointsInAscOrder()
        {
            // Checks for non-decreasing order, so equal neighbors pass. Null, empty or
            // single-point lists return false.
            if (Points != null && Points.Count > 1)
            {
                for (int i = 1; i < Points.Count; i++)
                {
                    if (Points[i].SetPoint < Points[i - 1].SetPoint)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获得一部分点
        /// </summary>
        /// <param name="startPointIndex">起始点的Index</param>
        /// <param name="endpointIndex">终止点的Index</param>
        public virtual ObservableCollection<CalibrationPointInfo> GetPoints(int startPointIndex, int endpointIndex)
        {
            // Returns an inclusive slice, or null when the list is empty or either index is not
            // below Count.
            if (Points != null && Points.Count > 0 && startPointIndex < Points.Count && endpointIndex < Points.Count)
            {
                if (startPointIndex > endpointIndex)
                {
                    // Reversed indices return the same span sorted by set point in descending
                    // order. Example: (3, 1) takes items 1 to 3 and orders them from highest to
                    // lowest.
                    return new ObservableCollection<CalibrationPointInfo>(Points.Skip(endpointIndex).Take(startPointIndex - endpointIndex + 1).OrderByDescending(item => item.SetPoint));
                }
                else
                {
                    return new ObservableCollection<CalibrationPointInfo>(Points.Skip(startPointIndex).Take(endpointIndex - startPointIndex + 1));
                }
            }
            return null;
        }

        /// <summary>
        /// Converts every point in both lists into the range's unit. Exceptions are swallowed, so a
        /// failure partway leaves the earlier items converted and the rest unchanged.
        /// </summary>
        public void PointsUnitTransfer()
        {
            try
            {
                Unit unit = this.Range.Unit;
                // An empty range unit means no target, so nothing is converted.
                if (Unit.IsEmpty(unit)) return;
                if (Points != null && Points.Count > 0)
                {
                    foreach (var item in Points)
                    {
                        Unit fromUnit = Unit.GetUnit(item.Unit);
                        // Points already in the target unit or with an unrecognized unit are left
                        // unchanged. Instances shared with TestProgramPoints are converted here
                        // once and then skipped in the second loop, because their unit now
                        // matches.
                        if (Unit.IsEmpty(fromUnit) || fromUnit == unit)
                        {
                            continue;
                        }
                        item.SetPoint = UnitConverter.TransferUnit(item.SetPoint, fromUnit, unit);
                        item.Unit = unit.ToString();
                    }
                }
                if (TestProgramPoints != null && TestProgramPoints.Count > 0)
                {
                    foreach (var item in TestProgramPoints)
                    {
                        Unit fromUnit = Unit.GetUnit(item.Unit);
                        if (Unit.IsEmpty(fromUnit) || fromUnit == unit)
                        {
                            continue;
                        }
                        // Same conversion as for Points; the source unit is looked up again from
                        // the item.
                        item.SetPoint = UnitConverter.TransferUnit(item.SetPoint, Unit.GetUnit(item.Unit), unit);
                        item.Unit = unit.ToString();
                    }
                }
            }
            catch { }
        }

    }
}
