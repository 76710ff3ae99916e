/*
 * Holds the current units, ampere then milli, micro, nano and pico, in one shared instance built
 * on the first read of Units; the private constructor allows no other instance.
 */
using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// The units a current accepts.
    /// </summary>
    [Serializable]
    public class CurrentUnitCollection : DomainUnitCollectionBase
    {
        private static CurrentUnitCollection _Units;

        private CurrentUnitCollection()
            : base(new[] { CurrentUnit.A, CurrentUnit.mA, CurrentUnit.uA, CurrentUnit.nA, CurrentUnit.pA })
        {
        }

        public static CurrentUnitCollection Units
        {
            get { return _Units ?? (_Units = new CurrentUnitCollection()); }
        }
    }
}
