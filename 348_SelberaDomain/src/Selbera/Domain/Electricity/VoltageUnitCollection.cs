/*
 * Holds the voltage units V, MV, kV, mV and uV in one shared instance built on the first read of
 * Units; the private constructor allows no other instance.
 */
using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// The units a voltage accepts.
    /// </summary>
    [Serializable]
    public class VoltageUnitCollection : DomainUnitCollectionBase
    {
        private static VoltageUnitCollection _Units;

        private VoltageUnitCollection()
            : base(new[] { VoltageUnit.V, VoltageUnit.MV, VoltageUnit.kV, VoltageUnit.mV, VoltageUnit.uV })
        {
        }

        public static VoltageUnitCollection Units
        {
            get { return _Units ?? (_Units = new VoltageUnitCollection()); }
        }
    }
}
