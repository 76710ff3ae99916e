/*
 * Represents a pressure reading as a numeric value plus a unit name, with the unit object resolved
 * lazily from that name. Comparison and arithmetic operators convert the right operand into the
 * left operand's unit through UnitConverter before working on the numbers, so results carry the
 * left operand's unit. A pressure counts as empty when its value is NaN or its unit cannot be
 * found, and two empty pressures compare equal. TransformPressureType shifts a reading between
 * sensor types by adding or subtracting a second pressure.
 */
using System;
using System.Xml.Serialization;
using Cal2.MetrologyBase.MeasureValue;

namespace Cal2.MetrologyBase
{
    [Serializable]
    public class Pressure : MeasureValueBase, IComparable
    {
        private double _p = double.NaN;

        public Pressure()
        {
            _p = double.NaN;
            _s_unit = string.Empty;
        }

        /// <summary>
        /// Sets the value and unit name through the property setters, then replaces the lazily
        /// parsed unit with the one looked up by name.
        /// </summary>
        public Pressure(double p, string unit)
        {
            P = p;
            SUnit = unit;
            this.Unit = Unit.GetUnit(unit);
        }

        public double P
        {
            get { return _p; }
            set
            {
                if (SetPropertyValue(ref _p, value, "P"))
                {
                }
            }
        }

        [NonSerialized]
        private string _PressureStringValue;
        /// <summary>
        /// 解析之前的原始值
        /// </summary>
        public string PressureStringValue
        {
            get { return _PressureStringValue; }
            set { SetPropertyValue(ref _PressureStringValue, value, "PressureStringValue"); }
        }

        private string _s_unit;
        public string SUnit
        {
            get { return _s_unit; }
            set
            {
                SetPropertyValue(ref _s_unit, value, "SUnit");
            }
        }

        /// <summary>
        /// Not serialized; after deserialization the getter rebuilds it from the serialized unit
        /// name.
        /// </summary>
        [NonSerialized]
        private Unit _Unit;
        public Unit Unit
        {
            get
            {
                // Parsed from the unit name on first read and cached; if parsing gives null, it is
                // tried again on every read.
                if (_Unit == null)
                    _Unit = PressureUnit.Parse(_s_unit);
                return this._Unit;
            }
            set
            {
                // Writes _s_unit directly, bypassing SetPropertyValue, and leaves the name
                // unchanged when the new unit is null.
                _Unit = value;
                if (_Unit != null)
                    _s_unit = value.Name;
            }
        }

        /// <summary>
        /// Returns a new instance on every call, so a caller that modifies it affects no one else.
        /// </summary>
        public static Pressure Empty
        {
            get
            {
                return new Pressure(Double.NaN, string.Empty);
            }
        }

        #region "Override"

        public override string ToString()
        {
            if (Double.IsNaN(_p))
                return _p.ToString() + _s_unit;
            else
            {
                // Casting to decimal prints plain digits instead of exponent notation, e.g. 1E-05
                // with kPa becomes 0.00001kPa; magnitudes beyond the decimal range make the cast
                // throw OverflowException.
                return (decimal)_p + _s_unit;
            }
        }

        public bool IsEmpty()
        {
            // Empty covers a NaN value, a blank unit name, or a name that PressureUnit.Parse
            // cannot resolve.
            if (double.IsNaN(P) || string.IsNullOrEmpty(_s_unit) || this.Unit == null)
                return true;
            else
                return false;
        }

        public static bool operator ==(Pressure p1, Pressure p2)
        {
            if (!ReferenceEquals(p1, null) && !ReferenceEquals(p2, null))
            {
                // Two empty pressures are equal whatever their units, e.g. NaN kPa equals NaN bar.
                if (p1.IsEmpty() && p2.IsEmpty())
                    return true;

                if (string.IsNullOrEmpty(p1.SUnit) || string.IsNullOrEmpty(p2.SUnit))
                    return false;

                // p2 is converted into p1's unit and compared exactly, so 1 bar equals 100 kPa
                // only if the conversion returns exactly 1.0.
                double refValue = UnitConverter.TransferUnit(p2.P, p2.Unit, p1.Unit);
                return p1._p == refValue;
            }
            else
            {
                if (ReferenceEquals(p1, null) && ReferenceEquals(p2, null))
                    return true;
                else
                    return false;
            }
        }

        public static bool operator !=(Pressure p1, Pressure p2)
        {
            if (!ReferenceEquals(p1, null) && !ReferenceEquals(p2, null))
            {
                if (p1.IsEmpty() && p2.IsEmpty())
                    return false;

                // A missing unit makes != return true, matching == which returns false for
                // the same pair.
                if (string.IsNullOrEmpty(p1.SUnit) || string.IsNullOrEmpty(p2.SUnit))
                    return true;

                double refValue = UnitConverter.TransferUnit(p2.P, p2.Unit, p1.Unit);
                return !(p1._p == refValue);
            }
            else
            {
                if (ReferenceEquals(p1, null) && ReferenceEquals(p2, null))
                    return false;
                else
                    return true;
            }
        }

        public static bool operator >(Pressure p1, Pressure p2)
        {
            // The overloaded != serves as the null test here; a null on either side makes all four
            // comparison operators return false.
            if (p1 != null && p2 != null)
            {
                // With the same unit the raw values are compared; otherwise p2 is converted to
                // p1's unit, e.g. for 150 kPa > 1 bar, 1 bar is converted to kPa and 150 is
                // compared with the result.
                if (p1.Unit == p2.Unit)
                {
                    return p1.P > p2.P;
                }
                else
                {
                    double refValue = UnitConverter.TransferUnit(p2.P, p2.Unit, p1.Unit);
                    return p1.P > refValue;
                }
            }
            else
                return false;
        }

        public static bool operator >=(Pressure p1, Pressure p2)
        {
            if (p1 != null && p2 != null)
            {
                if (p1.Unit == p2.Unit)
                {
                    return p1.P >= p2.P;
                }
                else
                {
                    double refValue = UnitConverter.TransferUnit(p2.P, p2.Unit, p1.Unit);
                    return p1.P >= refValue;
                }
            }
            else
            {
                return false;
            }
        }

        public static bool operator <(Pressure p1, Pressure p2)
        {
            if (p1 != null && p2 != null)
            {
                if (p1.Unit == p2.Unit)
                {
                    return p1.P < p2.P;
                }
                else
                {
                    double refValue = UnitConverter.TransferUnit(p2.P, p2.Unit, p1.Unit);
                    return p1.P < refValue;
                }
            }
            else
            {
                return false;
            }
        }

        public static bool operator <=(Pressure p1, Pressure p2)
        {
            if (p1 != null && p2 != null)
            {
                if (p1.Unit == p2.Unit)
                {
                    return p1.P <= p2.P;
                }
                else
                {
                    double refValue = UnitConverter.TransferUnit(p2.P, p2.Unit, p1.Unit);
                    return p1.P <= refValue;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The difference keeps p1's unit; a null operand gives Pressure.Empty.
        /// </summary>
        public static Pressure operator -(Pressure p1, Pressure p2)
        {
            if (p1 != null && p2 != null)
            {
                if (p1.Unit == p2.Unit)
                {
                    return new Pressure(p1.P - p2.P, p1.SUnit);
                }
                else
                {
                    double refValue = UnitConverter.TransferUnit(p2.P, p2.Unit, p1.Unit);
                    return new Pressure(p1.P - refValue, p1.SUnit);
                }
            }
            else
            {
                return Pressure.Empty;
            }
        }

        /// <summary>
        /// As with subtraction, the sum is expressed in p1's unit, and a null operand gives
        /// Pressure.Empty.
        /// </summary>
        public static Pressure operator +(Pressure p1, Pressure p2)
        {
            if (p1 != null && p2 != null)
            {
                if (p1.Unit == p2.Unit)
                {
                    return new Pressure(p1.P + p2.P, p1.SUnit);
                }
                else
                {
                    double refValue = UnitConverter.TransferUnit(p2.P, p2.Unit, p1.Unit);
                    return new Pressure(p1.P + refValue, p1.SUnit);
                }
            }
            else
            {
                return Pressure.Empty;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is Pressure)
            {
                Pressure p = (Pressure)obj;
                // Delegates to ==, so equality is by converted value and not by reference.
                return p == this;
            }
            else
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static Pressure Abs(Pressure p)
        {
            // Non-negative and NaN values return the same instance rather than a copy.
            if (p.P < 0)
                return new Pressure(Math.Abs(p.P), p.SUnit);
            else
                return p;
        }

        /// <summary>
        /// Orders by the comparison operators: if neither &lt; nor &gt; holds, as with equal
        /// readings or NaN values, it returns 0, and null or a non-Pressure returns -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Pressure)
            {
                Pressure p = (Pressure)obj;

                if (this < p)
                    return -1;
                else if (this > p)
                    return 1;
                else
                    return 0;
            }
            else
            {
                return -1;
            }
        }
        #endregion

        /// <summary>
        /// This pressure in another unit (the instance form of ConvertTo(p, unit)).
        /// </summary>
        public Pressure ConvertTo(Unit unit)
        {
            return ConvertTo(this, unit);
        }

        /// <summary>
        /// The result is a new Pressure named after the target unit; the source is not changed.
        /// </summary>
        public static Pressure ConvertTo(Pressure p, Unit unit)
        {
            double result = UnitConverter.TransferUnit(p.P, p.Unit, unit);
            return new Pressure(result, unit.Name);
        }

        /// <summary>
        /// Adds relativePressure when moving to A from G or D and when moving to G from D. It
        /// subtracts it when moving to G from A and to D from A or G. Same types or an unmatched
        /// pair return sourcePressure itself. Example: 50 kPa of type G with relativePressure 100
        /// kPa and target A gives 150 kPa, in the source's unit.
        /// </summary>
        public static Pressure TransformPressureType(Pressure sourcePressure, PressureSensorType sourcePressureType, Pressure relativePressure, PressureSensorType targetPressureType)
        {
            Pressure finalPressure = sourcePressure;
            if (sourcePressureType != targetPressureType)
            {
                if (targetPressureType == PressureSensorType.A)
                {
                    if (sourcePressureType == PressureSensorType.G)
                    {
                        finalPressure = sourcePressure + relativePressure;
                    }
                    else if (sourcePressureType == PressureSensorType.D)
                    {
                        finalPressure = sourcePressure + relativePressure;
                    }
                }
                else if (targetPressureType == PressureSensorType.G)
                {
                    if (sourcePressureType == PressureSensorType.A)
                    {
                        finalPressure = sourcePressure - relativePressure;
                    }
                    else if (sourcePressureType == PressureSensorType.D)
                    {
                        finalPressure = sourcePressure + relativePressure;
                    }
                }
                else if (targetPressureType == PressureSensorType.D)
                {
                    if (sourcePressureType == PressureSensorType.A)
                    {
                        finalPressure = sourcePressure - relativePressure;
                    }
                    else if (sourcePressureType == PressureSensorType.G)
                    {
                        finalPressure = sourcePressure - relativePressure;
                    }
                }
            }
            return finalPressure;
        }


    }
}
