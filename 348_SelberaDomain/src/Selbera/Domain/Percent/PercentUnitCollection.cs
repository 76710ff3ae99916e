/*
 * Holds the single percent unit in one shared instance built on the first read of Units; the
 * private constructor allows no other instance.
 */
using System;

namespace Selbera.Domain.Percent
{
    /// <summary>
    /// The units a percent accepts.
    /// </summary>
    [Serializable]
    public class PercentUnitCollection : DomainUnitCollectionBase
    {
        private static PercentUnitCollection _Units;

        private PercentUnitCollection()
            : base(new[] { PercentUnit.Percent })
        {
        }

        public static PercentUnitCollection Units
        {
            get { return _Units ?? (_Units = new PercentUnitCollection()); }
        }
    }
}
