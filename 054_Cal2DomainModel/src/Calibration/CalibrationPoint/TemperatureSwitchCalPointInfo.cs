/*
 * Holds the settings of a temperature switch calibration point: its control type, one or two set
 * points, the action-recognition windows around them, and tolerance bounds. Setting ControlType
 * keeps IsHighAndLowControlType in step. Setting UpperSetPoint or LowerSetPoint resets the
 * matching window to ten units on either side. IsValidActionRecognizationRange checks that the
 * windows and tolerances fit the control type. The range properties turn the nullable bounds into
 * TemperatureRange values in the point's unit, or Empty when a bound is missing.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    [Serializable]
    public class TemperatureSwitchCalPointInfo : GeneralTemperatureTaskCalPointInfo
    {
        /// <summary>
        /// The default of High matches IsHighAndLowControlType starting as false; the flag changes
        /// only when this property actually changes.
        /// </summary>
        private TemperatureSwitchControlType _ControlType = TemperatureSwitchControlType.High;

        public TemperatureSwitchCalPointInfo()
        {
        }

        public TemperatureSwitchCalPointInfo(double setPoint, string unit)
            : base(setPoint, unit)
        {
        }

        public TemperatureSwitchControlType ControlType
        {
            get => this._ControlType;
            set
            {
                if (SetPropertyValue(ref _ControlType, value, () => ControlType))
                {
                    // Kept in step here so the validity check and the description can test a bool
                    // instead of the control type.
                    this.IsHighAndLowControlType = (value == TemperatureSwitchControlType.HighAndLow);
                }
            }
        }
        /// <summary>
        /// The high window's lower and upper bounds; null means the bound has not been set.
        /// </summary>
        private double? _ActionRecognizationLRV;
        public double? ActionRecognizationLRV
        {
            get => _ActionRecognizationLRV;
            set => SetPropertyValue(ref _ActionRecognizationLRV, value, () => ActionRecognizationLRV);
        }

        private double? _ActionRecognizationURV;
        public double? ActionRecognizationURV
        {
            get => _ActionRecognizationURV;
            set => SetPropertyValue(ref _ActionRecognizationURV, value, () => ActionRecognizationURV);
        }

        private double? _LowActionRecognizationLRV;
        public double? LowActionRecognizationLRV
        {
            get => _LowActionRecognizationLRV;
            set => SetPropertyValue(ref _LowActionRecognizationLRV, value, () => LowActionRecognizationLRV);
        }

        private double? _LowActionRecognizationURV;
        public double? LowActionRecognizationURV
        {
            get => _LowActionRecognizationURV;
            set => SetPropertyValue(ref _LowActionRecognizationURV, value, () => LowActionRecognizationURV);
        }

        private bool _IsHighAndLowType = false;
        public bool IsHighAndLowControlType
        {
            get => _IsHighAndLowType;
            set => SetPropertyValue(ref _IsHighAndLowType, value, () => IsHighAndLowControlType);
        }

        public TemperatureRange ActionRecognizationRange
        {
            get
            {
                // Returns Empty unless the whole validity check passes; in high-and-low mode that
                // check includes the low window and all four tolerance bounds.
                if (IsValidActionRecognizationRange)
                    return new TemperatureRange(this.ActionRecognizationLRV.Value, this.ActionRecognizationURV.Value, Selbera.Domain.Unit.Parse(this.Unit));
                else
                    return TemperatureRange.Empty;
            }
        }

        public TemperatureRange LowActionRecognizationRange
        {
            get
            {
                // Unlike the high range, this only needs both bounds present; they need not
                // bracket LowerSetPoint.
                if (this.LowActionRecognizationLRV.HasValue && this.LowActionRecognizationURV.HasValue)
                    return new TemperatureRange(this.LowActionRecognizationLRV.Value, this.LowActionRecognizationURV.Value, Selbera.Domain.Unit.Parse(this.Unit));
                else
                    return TemperatureRange.Empty;
            }
        }

        public bool IsValidActionRecognizationRange
        {
            get
            {
                bool valid;
                if (IsHighAndLowControlType)
                {
                    // Both windows must strictly bracket their set points: with UpperSetPoint 100,
                    // bounds 90 and 110 pass, but 100 and 110 fail.
                    valid = ActionRecognizationLRV.HasValue && ActionRecognizationURV.HasValue &&
                            ActionRecognizationLRV < UpperSetPoint && ActionRecognizationURV > UpperSetPoint;
                    valid = valid && LowActionRecognizationLRV.HasValue && LowActionRecognizationURV.HasValue &&
                            LowActionRecognizationLRV < LowerSetPoint && LowActionRecognizationURV > LowerSetPoint;
                    // High-and-low mode also needs all four tolerance bounds, though their order
                    // is not checked here.
                    valid = valid && ToleranceOfLowerLRV.HasValue && ToleranceOfLowerURV.HasValue &&
                            ToleranceOfUpperLRV.HasValue && ToleranceOfUpperURV.HasValue;
                    return valid;
                }
                else
                {
                    double setPoint;
                    // Single set-point mode parses the BindingSetPoint text with the current
                    // culture; text that cannot be parsed makes the window invalid.
                    if (Double.TryParse(BindingSetPoint, out setPoint) && ActionRecognizationLRV.HasValue
                        && ActionRecognizationURV.HasValue
                        && ActionRecognizationLRV < setPoint
                        && ActionRecognizationURV > setPoint)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        private double _UpperSetPoint;
        public double UpperSetPoint
        {
            get => _UpperSetPoint;
            set
            {
                // Only an actual change resets the window, overwriting any bounds entered earlier:
                // setting 100 gives 90 and 110.
                if (this.SetPropertyValue(ref _UpperSetPoint, value, () => UpperSetPoint))
                {
                    this.ActionRecognizationLRV = value - 10;
                    this.ActionRecognizationURV = value + 10;
                }
            }
        }

        private double _LowerSetPoint;
        public double LowerSetPoint
        {
            get => _LowerSetPoint;
            set
            {
                // Works like UpperSetPoint but for the low window: setting 20 gives 10 and 30.
                if (this.SetPropertyValue(ref _LowerSetPoint, value, () => LowerSetPoint))
                {
                    this.LowActionRecognizationLRV = value - 10;
                    this.LowActionRecognizationURV = value + 10;
                }
            }
        }

        public string GetControlTypePointDesc
        {
            get
            {
                // Gives text such as "Description: (100,20)", upper first; other control types get
                // an empty string.
                if (this.IsHighAndLowControlType)
                    return string.Format("{0}: ({1},{2})", this.ControlType.Description, this.UpperSetPoint, this.LowerSetPoint);
                else
                    return "";
            }
        }

        /// <summary>
        /// This class does not override CopyTo, so the copy holds whatever the inherited CopyTo
        /// sets.
        /// </summary>
        public override GeneralTemperatureTaskCalPointInfo NewCopy()
        {
            var newPointInfo = new TemperatureSwitchCalPointInfo();
            this.CopyTo(newPointInfo);
            return newPointInfo;
        }

        private double? _ToleranceOfUpperLRV;
        public double? ToleranceOfUpperLRV
        {
            get => _ToleranceOfUpperLRV;
            set => SetPropertyValue(ref _ToleranceOfUpperLRV, value, () => ToleranceOfUpperLRV);
        }

        private double? _ToleranceOfUpperURV;
        public double? ToleranceOfUpperURV
        {
            get => _ToleranceOfUpperURV;
            set => SetPropertyValue(ref _ToleranceOfUpperURV, value, () => ToleranceOfUpperURV);
        }

        public TemperatureRange UpperToleranceRange
        {
            get
            {
                if (this.ToleranceOfUpperLRV.HasValue && this.ToleranceOfUpperURV.HasValue)
                {
                    // Reading the range puts reversed bounds in order by writing them back through
                    // the setters, which raises change notifications: bounds of 5 and 2 become 2
                    // and 5.
                    if (ToleranceOfUpperLRV.Value > ToleranceOfUpperURV.Value)
                    {
                        var v = ToleranceOfUpperURV.Value;
                        ToleranceOfUpperURV = ToleranceOfUpperLRV;
                        ToleranceOfUpperLRV = v;
                    }
                    return new TemperatureRange(this.ToleranceOfUpperLRV.Value, this.ToleranceOfUpperURV.Value, Selbera.Domain.Unit.Parse(this.Unit));
                }
                else
                    return TemperatureRange.Empty;
            }
        }

        private double? _ToleranceOfLowerLRV;
        public double? ToleranceOfLowerLRV
        {
            get => _ToleranceOfLowerLRV;
            set => SetPropertyValue(ref _ToleranceOfLowerLRV, value, () => ToleranceOfLowerLRV);
        }

        private double? _ToleranceOfLowerURV;
        public double? ToleranceOfLowerURV
        {
            get => _ToleranceOfLowerURV;
            set => SetPropertyValue(ref _ToleranceOfLowerURV, value, () => ToleranceOfLowerURV);
        }

        public TemperatureRange LowerToleranceRange
        {
            get
            {
                if (this.ToleranceOfLowerLRV.HasValue && this.ToleranceOfLowerURV.HasValue)
                {
                    // Same ordering as the upper range: when LRV is above URV, the two stored
                    // values are swapped before the range is built.
                    if (ToleranceOfLowerLRV.Value > ToleranceOfLowerURV.Value)
                    {
                        var v = ToleranceOfLowerURV.Value;
                        ToleranceOfLowerURV = ToleranceOfLowerLRV;
                        ToleranceOfLowerLRV = v;
                    }
                    return new TemperatureRange(this.ToleranceOfLowerLRV.Value, this.ToleranceOfLowerURV.Value, Selbera.Domain.Unit.Parse(this.Unit));
                }
                else
                    return TemperatureRange.Empty;
            }
        }
    }
}
