/*
 * Models a number with a unit, with equality, ordering, addition and subtraction across
 * convertible units. Subclasses override UnitCollection to declare their valid units and
 * CreateInstance to return their own type. Here UnitCollection is null, so base-class constructors
 * either invent a one-off unit from a string or fall back to Unit.unknown. Each operator first
 * calls PrecompareEquals to settle the null, type-mismatch and empty cases. It then requires
 * UnitConverter.HasBridge and converts the right operand into the left operand's unit, so results
 * keep the left operand's unit and type. CreateRightInstance chooses the concrete subclass by
 * asking which unit collection contains the unit.
 */
using System;
using System.Linq;
using System.Globalization;

using Selbera.Domain;
using Selbera.Exceptions;
using Selbera.Exceptions.Domain;

using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;
namespace Cal2.MetrologyBase
{
	[Serializable]
	public class PhysicalQuantity : MeasureValue.MeasureValueBase, IComparable, IFormattable, IComparable<PhysicalQuantity>, IEquatable<PhysicalQuantity>, ICheckedObject
	{
		/// <summary>
		/// The constructors write these fields directly and do not go through SetPropertyValue;
		/// only the public setters do.
		/// </summary>
		protected double _value;
		protected Selbera.Domain.Unit _unit;

		public double Value { get => _value; set => SetPropertyValue(ref _value, value,nameof(Value)); }
		public Selbera.Domain.Unit Unit { get => _unit; set => SetPropertyValue(ref _unit, value,  nameof(Unit)); }

		/// <summary>
		/// Not serialized, so a deserialized quantity starts unchecked.
		/// </summary>
		[NonSerialized] private bool _IsChecked;

		/// <summary>
		/// A new instance on each read, with a NaN value so that IsEmpty reports it as empty.
		/// </summary>
		public static PhysicalQuantity Empty { get { return new PhysicalQuantity(double.NaN, Selbera.Domain.Unit.unknown); } }

		public PhysicalQuantity()
		{

		}

		/// <summary>
		/// UnitCollection is virtual, so a subclass's override already answers here, before the
		/// subclass constructor body has run. Without a collection, a one-off Unit is created with
		/// a random id from 49153 to 65532 and the given text as its name. Initialize sets the unit
		/// to unknown when there is no collection, so the last step restores the one-off unit, but
		/// only when value is not empty.
		/// </summary>
		public PhysicalQuantity(string value, string unit)
		{
			Selbera.Domain.Unit tempUnit = Selbera.Domain.Unit.unknown;
			if (UnitCollection == null)
			{
				int tempInt = new Random().Next(49153, 65533);
				Selbera.Domain.Unit newUnit = new Selbera.Domain.Unit(tempInt, unit, unit, new EquivalentAlgorithm(tempInt, 1M, 0M), new string[] { unit });
				tempUnit = newUnit;
			}
			else
			{
				tempUnit = UnitCollection.UnitsArray.FirstOrDefault(t => t.Display == unit);
			}
			Initialize(value, tempUnit, false);
			if (UnitCollection == null && !string.IsNullOrEmpty(value))
				this.Unit = tempUnit;
		}

		/// <summary>
		/// Parses value in the current culture. unit is kept only if this type's UnitCollection
		/// contains it; otherwise it becomes unknown.
		/// </summary>
		public PhysicalQuantity(string value, Selbera.Domain.Unit unit)
		{
			Initialize(value, unit, false);
		}

		public PhysicalQuantity(string value, Selbera.Domain.Unit unit, bool invariantCulture)
		{
			Initialize(value, unit, invariantCulture);
		}

		/// <summary>
		/// Uses the same unit lookup as the string constructor but skips Initialize, so a NaN value
		/// keeps the one-off unit. In a subclass, a display text that matches nothing leaves _unit
		/// null, because FirstOrDefault returns null.
		/// </summary>
		public PhysicalQuantity(double value, string unit)
		{
			_value = value;
			if (UnitCollection == null)
			{
				int tempInt = new Random().Next(49153, 65533);
				Selbera.Domain.Unit newUnit = new Selbera.Domain.Unit(tempInt, unit, unit, new EquivalentAlgorithm(tempInt, 1M, 0M), new string[] { unit });
				_unit = newUnit;
			}
			else
			{
				_unit = UnitCollection.UnitsArray.FirstOrDefault(t => t.Display == unit);
			}
		}

		/// <summary>
		/// On the base class UnitCollection is null, so the unit always becomes unknown. For
		/// example, new PhysicalQuantity(5, someUnit) holds 5 with the unknown unit.
		/// </summary>
		public PhysicalQuantity(double value, Selbera.Domain.Unit unit)
		{
			_value = value;
            if (UnitCollection != null && UnitCollection.Contains(unit))
                _unit = unit;
            else
                _unit = Selbera.Domain.Unit.unknown;
		}

		/// <summary>
		/// Sets the unit first, then the value. An empty string forces both NaN and unknown. A
		/// string that does not parse gives NaN but keeps the unit. In invariant mode
		/// NumberStyles.Any allows thousands separators, so "1,5" parses as 15.
		/// </summary>
		private void Initialize(string value, Selbera.Domain.Unit unit, bool invariantCulture)
		{
			double fillValue = double.NaN;

            if (UnitCollection != null && UnitCollection.Contains(unit))
                this.Unit = unit;
            else
                this.Unit = Selbera.Domain.Unit.unknown;

            if (string.IsNullOrEmpty(value))
            {
                _value = double.NaN;
				this.Unit = Selbera.Domain.Unit.unknown;
            }
            else
            {
                if (invariantCulture)
                {
                    // TryParse writes 0 on failure, so NaN is put back to mark the value as
                    // unreadable instead of zero.
                    if (!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out fillValue))
                        fillValue = double.NaN;
                }
                else
                {
                    if (!double.TryParse(value, out fillValue))
                        fillValue = double.NaN;
                }
                _value = fillValue;
            }

		}

		/// <summary>
		/// Subclasses return their own unit set. A null here turns off unit validation and
		/// ToOtherUnit.
		/// </summary>
		public virtual DomainUnitCollectionBase UnitCollection { get { return null; } }

		/// <summary>
		/// The +, - and ToOtherUnit paths build their results through this method, so a subclass
		/// override keeps results in its own type.
		/// </summary>
		public virtual PhysicalQuantity CreateInstance(double value, Selbera.Domain.Unit unit)
		{
			return new PhysicalQuantity(value, unit);
		}
		/// <summary>
		/// Collections are tested in a fixed order (Current, Resistance, Voltage, Frequency,
		/// Temperature), so a unit found in two of them goes to the earlier one. The fallback uses
		/// the base constructor, which swaps the unit for unknown.
		/// </summary>
		public static PhysicalQuantity CreateRightInstance(double value, Selbera.Domain.Unit unit)
		{
			PhysicalQuantity instance = Empty;
			if (Electricity.Current.UnitCollectionInstance.Contains(unit))
			{
				instance = new Electricity.Current(value, unit);
			}
			else if (Electricity.Resistance.UnitCollectionInstance.Contains(unit))
			{
				instance = new Electricity.Resistance(value, unit);
			}
			else if (Electricity.Voltage.UnitCollectionInstance.Contains(unit))
			{
				instance = new Electricity.Voltage(value, unit);
			}
			else if (Electricity.Frequency.UnitCollectionInstance.Contains(unit))
			{
				instance = new Electricity.Frequency(value, unit);
			}
			else if (Temperatures.Temperature.UnitCollectionInstance.Contains(unit))
			{
				instance = new Temperatures.Temperature(value, unit);
			}

			else
			{
				instance = new PhysicalQuantity(value, unit);

			}
			return instance;
		}

		/// <summary>
		/// A null or empty unit returns Empty. The text is parsed with Unit.Parse. "%RH" is matched
		/// exactly against the raw text and builds a Humidity from the value alone. The fallback
		/// uses the string constructor, which keeps the text as a one-off unit.
		/// </summary>
		public static PhysicalQuantity CreateRightInstance(double value, string unit)
		{
			PhysicalQuantity instance = Empty;
			if (string.IsNullOrEmpty(unit))
				return instance;
			Selbera.Domain.Unit uni = Selbera.Domain.Unit.Parse(unit);
			if (Electricity.Current.UnitCollectionInstance.Contains(uni))
			{
				instance = new Electricity.Current(value, uni);
			}
			else if (Electricity.Resistance.UnitCollectionInstance.Contains(uni))
			{
				instance = new Electricity.Resistance(value, uni);
			}
			else if (Electricity.Voltage.UnitCollectionInstance.Contains(uni))
			{
				instance = new Electricity.Voltage(value, uni);
			}
			else if (Electricity.Frequency.UnitCollectionInstance.Contains(uni))
			{
				instance = new Electricity.Frequency(value, uni);
			}
			else if (Temperatures.Temperature.UnitCollectionInstance.Contains(uni))
			{
				instance = new Temperatures.Temperature(value, uni);
			}
			else if (unit.Equals("%RH"))
			{
				instance = new Humiditys.Humidity(value);
			}
			else
			{
				instance = new PhysicalQuantity(value, unit);
			}
			return instance;
		}
		/// <summary>
		/// Returns true or false when the equality answer is already decided, and null when both
		/// sides can be compared by value. Both null gives true and one null gives false. Different
		/// runtime types give false, both empty gives true, and one empty gives false. message
		/// names the side at fault. The object casts stop the overloaded == from calling back into
		/// itself.
		/// </summary>
		public static bool? PrecompareEquals(PhysicalQuantity t1, PhysicalQuantity t2, out string message)
		{
			message = string.Empty;
			if ((object)t1 != null && (object)t2 != null)
			{
				if (t1.GetType() != t2.GetType())
				{
					message = "Can't compare! Their's type are different";
					return false;
				}
				if (t1.IsEmpty() && t2.IsEmpty())
				{
					message = "Can't compare! Both of them are empty";
					return true;
				}
				if (t1.IsEmpty() || t2.IsEmpty())
				{
					message = string.Format("Can't compare! {0} is empty", t1.IsEmpty() ? "left" : "right");
					return false;
				}
				return null;
			}
			else if ((object)t1 == null && (object)t2 == null)
			{
				message = "Can't compare! Both of them are null";
				return true;

			}
			else
			{
				message = string.Format("Can't compare! {0} is null", (object)t1 == null ? "left" : "right");
				return false;
			}
		}
		/// <summary>
		/// Equality uses an absolute tolerance of 1E-6 in the left operand's unit. For example, 2.0
		/// against a converted 2.0000004 differs by 4E-7, so the result is true. Units without a
		/// bridge throw CalculateException.
		/// </summary>
		public static bool operator ==(PhysicalQuantity left, PhysicalQuantity right)
		{
			string precompareMessage = string.Empty;
			bool? precompareResult = PrecompareEquals(left, right, out precompareMessage);
			if (precompareResult.HasValue)
				return precompareResult.Value;
			if (!Selbera.Domain.UnitConverter.HasBridge(left.Unit, right.Unit))
				throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
			double rtInTermOfLeftValue = Selbera.Domain.UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return Math.Abs(left._value - rtInTermOfLeftValue) < 1E-6;
		}

		public static bool operator !=(PhysicalQuantity left, PhysicalQuantity right)
		{
			return !(left == right);
		}

		/// <summary>
		/// Any decided PrecompareEquals result throws, even both null or both empty. There is no
		/// tolerance here, so two values within 1E-6 of each other can be == and &lt; at the same
		/// time.
		/// </summary>
		public static bool operator <(PhysicalQuantity left, PhysicalQuantity right)
		{
			string comparerMessage = string.Empty;
			if (PrecompareEquals(left, right, out comparerMessage) != null)
				throw new CalculateException(comparerMessage);
			if (!Selbera.Domain.UnitConverter.HasBridge(left.Unit, right.Unit))
				throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
			double rtInTermOfLeftValue = Selbera.Domain.UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
			return left.Value < rtInTermOfLeftValue;
		}

		public static bool operator <=(PhysicalQuantity left, PhysicalQuantity right)
		{
			string comparerMessage = string.Empty;
			if (PrecompareEquals(left, right, out comparerMessage) != null)
			{
				throw new CalculateException(comparerMessage);
			}
			if (!Selbera.Domain.UnitConverter.HasBridge(left.Unit, right.Unit))
				throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
			double rtInTermOfLeftValue = Selbera.Domain.UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
			return left.Value <= rtInTermOfLeftValue;
		}

		/// <summary>
		/// Defined as the negation of &lt;=, so it throws in the same cases as &lt;=.
		/// </summary>
		public static bool operator >(PhysicalQuantity left, PhysicalQuantity right)
		{
			return !(left <= right);
		}

		/// <summary>
		/// Defined as the negation of &lt;, so it throws in the same cases as &lt;.
		/// </summary>
		public static bool operator >=(PhysicalQuantity left, PhysicalQuantity right)
		{
			return !(left < right);
		}

		/// <summary>
		/// The result uses the left operand's unit. For example, 5 minus a right operand that
		/// converts to 2 gives 3 in the left operand's unit.
		/// </summary>
		public static PhysicalQuantity operator -(PhysicalQuantity left, PhysicalQuantity right)
		{
			string comparerMessage = string.Empty;
			if (PrecompareEquals(left, right, out comparerMessage) != null)
			{
				throw new CalculateException(comparerMessage);
			}
			if (!Selbera.Domain.UnitConverter.HasBridge(left.Unit, right.Unit))
				throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));
			double rtInTermOfLeftValue = Selbera.Domain.UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
			return left.CreateInstance(left.Value - rtInTermOfLeftValue, left.Unit);
		}

		/// <summary>
		/// Follows the same checks as subtraction and returns the sum in the left operand's unit
		/// and type.
		/// </summary>
		public static PhysicalQuantity operator +(PhysicalQuantity left, PhysicalQuantity right)
		{
			string comparerMessage = string.Empty;
			if (PrecompareEquals(left, right, out comparerMessage) != null)
			{
				throw new CalculateException(comparerMessage);
			}
			if (!Selbera.Domain.UnitConverter.HasBridge(left.Unit, right.Unit))
				throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));

			double rtInTermOfLeftValue = Selbera.Domain.UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
			return left.CreateInstance(left.Value + rtInTermOfLeftValue, left.Unit);
		}

		/// <summary>
		/// Empty means a NaN value or a unit that reports itself empty.
		/// </summary>
		public virtual bool IsEmpty()
		{
			return double.IsNaN(this.Value) || this.Unit.IsEmpty();
		}

		/// <summary>
		/// Calls the instance method directly, so value must not be null.
		/// </summary>
		public static bool IsEmpty(PhysicalQuantity value)
		{
			return value.IsEmpty();
		}

		/// <summary>
		/// Conversion needs a UnitCollection that contains the target unit and a value that is not
		/// empty. Any other case returns NaN with the unknown unit instead of throwing, which is
		/// always the result on the base class.
		/// </summary>
		public PhysicalQuantity ToOtherUnit(Selbera.Domain.Unit unit)
		{
			if (UnitCollection != null && UnitCollection.UnitsArray.Contains(unit) && !this.IsEmpty())
			{
				if (!Selbera.Domain.UnitConverter.HasBridge(this.Unit, unit))
					throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Unit.ToString(), unit.ToString()));
				return CreateInstance(Selbera.Domain.UnitConverter.Transfer(this.Value, this.Unit, unit), unit);
			}
			else
			{
                    return CreateInstance(double.NaN, Selbera.Domain.Unit.unknown);
			}
		}

		/// <summary>
		/// Applies the same checks as ToOtherUnit but calls UnitConverter.Transfer_Span instead of
		/// Transfer.
		/// </summary>
		public PhysicalQuantity ToOtherUnit_Span(Selbera.Domain.Unit unit)
		{
			if (UnitCollection != null && UnitCollection.UnitsArray.Contains(unit) && !this.IsEmpty())
			{
				if (!Selbera.Domain.UnitConverter.HasBridge(this.Unit, unit))
					throw new CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Unit.ToString(), unit.ToString()));
				return CreateInstance(Selbera.Domain.UnitConverter.Transfer_Span(this.Value, this.Unit, unit), unit);

			}
			else
			{
                    return CreateInstance(double.NaN, Selbera.Domain.Unit.unknown);
			}
		}

		#region IComparable 成员

		/// <summary>
		/// Anything that is not a PhysicalQuantity, null included, sorts as -1. Real comparisons go
		/// through &lt; and &gt;, so empty or mismatched operands throw.
		/// </summary>
		public int CompareTo(object value)
		{
			if (value is PhysicalQuantity)
			{
				PhysicalQuantity tInstance = (PhysicalQuantity)value;
				if (this < tInstance)
					return -1;
				else if (this > tInstance)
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

		#region IComparable<PhysicalQuantity> 成员

		/// <summary>
		/// A null argument makes PrecompareEquals return false, which &lt; turns into a
		/// CalculateException.
		/// </summary>
		public int CompareTo(PhysicalQuantity value)
		{
			if (this < value)
				return -1;
			else if (this > value)
				return 1;
			else
				return 0;
		}
		#endregion

		#region IEquatable<PhysicalQuantity> 成员

		/// <summary>
		/// Goes through ==, so the 1E-6 tolerance and the missing-bridge exception apply here too.
		/// </summary>
		public bool Equals(PhysicalQuantity obj)
		{
			return (obj == this);
		}
		#endregion


		/// <summary>
		/// Null fails the type test and returns false without reaching ==.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is PhysicalQuantity)
			{
				return ((obj as PhysicalQuantity) == this);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Value and Unit do not feed the hash here.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// The number uses the current culture's default formatting, followed by a space and the
		/// unit text.
		/// </summary>
		public override string ToString()
		{
			return _value.ToString() + " " + _unit.ToString();
		}

		/// <summary>
		/// Only the number is rounded, through DecimalDigitsRound.Round; the unit text is appended
		/// unchanged.
		/// </summary>
		public string ToString(int gDigits)
		{
			return DecimalDigitsRound.Round(_value, gDigits) + " " + _unit.ToString();
		}

		/// <summary>
		/// format and provider apply only to the number; the unit text is appended as is.
		/// </summary>
		public string ToString(string format, IFormatProvider provider)
		{
			return _value.ToString(format, provider) + " " + _unit.ToString();
		}

        /// <summary>
        /// Goes through SetPropertyValue like Value and Unit, but is not serialized.
        /// </summary>
        public bool IsChecked { get => _IsChecked; set => SetPropertyValue(ref _IsChecked, value,  nameof(IsChecked)); }
    }
}
