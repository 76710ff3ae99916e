using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// The state of a switch contact read as a quantity: 1 when on, 0 when off. It has no unit.
    /// </summary>
    [Serializable]
    public class Switch : PhysicalQuantity
    {
        public Switch(bool isOn)
            : this(isOn ? 1 : 0)
        {
        }

        public Switch(double value)
            : base(value, Unit.unknown)
        {
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Switch(value);
        }

        /// <summary>
        /// Empty only without a value: a switch has no unit.
        /// </summary>
        public override bool IsEmpty()
        {
            return double.IsNaN(Value);
        }
    }
}
