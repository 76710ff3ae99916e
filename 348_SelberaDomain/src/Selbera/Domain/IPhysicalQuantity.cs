namespace Selbera.Domain
{
    /// <summary>
    /// A value with its unit, as instruments report it.
    /// </summary>
    public interface IPhysicalQuantity
    {
        double Value { get; }

        Unit Unit { get; }

        /// <summary>
        /// True when the value is NaN or the unit is empty.
        /// </summary>
        bool IsEmpty();
    }
}
